/*
 * A command that is not displayed and completes at once with an empty message. Count adds the
 * number of flattened commands to the Count of each LoadXaml among them, so nested loads are
 * included.
 */
using System.Linq;

namespace Diag.Script
{
    public class Xaml : Cmd
    {
        protected override bool IsDisplayed => false;
        public override string NameSpace => new ObjectName().Namespace;
        public override Unique Unique => Unique.Composite;

        protected override (Status status, string message) OnRun(UserData userData, Message message)
        {
            return (Status.Completed, string.Empty);
        }

        public int Count()
        {
            return Count(this);
        }

        private int Count(Xaml xaml)
        {
            var count = Flatten().Count();
            // The match is on the exact type, so subclasses of LoadXaml are not added here.
            foreach (var cmd in Flatten().Where(p => p.GetType() == typeof(LoadXaml)))
            {
                if(cmd is LoadXaml load)
                {
                    count += load.Count();
                }
            }
            return count;
        }
    }
}
