using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Diag
{
    public enum Status
    {
        Ok,
        Completed,
        GenerateFact,
    }

    public enum Unique
    {
        Single,
        Composite,
    }

    public class Message
    {
    }

    /// <summary>
    /// The namespace of the code that creates it, so a command's NameSpace is its own namespace.
    /// </summary>
    public class ObjectName
    {
        public string Namespace { get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectName()
        {
            Namespace = new StackFrame(1).GetMethod()?.DeclaringType?.Namespace;
        }
    }

    public class CmdResult
    {
        public Status Status { get; }
        public string Message { get; }

        public CmdResult(Status status, string message)
        {
            Status = status;
            Message = message;
        }

        public static CmdResult Ok()
        {
            return new CmdResult(Status.Completed, string.Empty);
        }
    }

    /// <summary>
    /// A script command; Cmds are the commands below it.
    /// </summary>
    public abstract class Cmd
    {
        public List<Cmd> Cmds { get; } = new List<Cmd>();
        protected virtual bool IsDisplayed => true;
        public abstract string NameSpace { get; }
        public virtual Unique Unique => Unique.Single;

        protected abstract (Status status, string message) OnRun(UserData userData, Message message);

        public (Status status, string message) Run(UserData userData, Message message)
        {
            return OnRun(userData, message);
        }

        /// <summary>
        /// This command and all below it, depth first.
        /// </summary>
        public IEnumerable<Cmd> Flatten()
        {
            return new[] { this }.Concat(Cmds.SelectMany(c => c.Flatten()));
        }
    }
}
