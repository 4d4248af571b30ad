using Diag.Database;
using Diag.Database.Models.DalreLin;

namespace Diag.Facts
{
    /// <summary>
    /// A report that a fact reads.
    /// </summary>
    public interface ISdFile
    {
        DbConfig DbFile { get; }
    }

    public class FactStatus
    {
        public Status Status { get; }
        public SdFact SdFact { get; }

        private FactStatus(Status status, SdFact sdFact)
        {
            Status = status;
            SdFact = sdFact;
        }

        public static FactStatus Ok()
        {
            return new FactStatus(Status.Ok, null);
        }

        /// <summary>
        /// Hands the fact that a fact creator made back to the one who runs it.
        /// </summary>
        public static FactStatus GenerateFact(SdFact sdFact)
        {
            return new FactStatus(Status.GenerateFact, sdFact);
        }
    }

    public class FactResult
    {
        public FactStatus Status { get; }
        public SdFact SdFact => Status.SdFact;

        public FactResult(FactStatus status)
        {
            Status = status;
        }
    }

    /// <summary>
    /// Makes a fact from a report; fact scripts derive from it.
    /// </summary>
    public abstract class FactCreator
    {
        protected abstract FactStatus OnExecute(ISdFile sdFile);

        public FactResult Execute(ISdFile sdFile)
        {
            return new FactResult(OnExecute(sdFile));
        }
    }
}
