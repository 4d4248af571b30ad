using System.Collections.Generic;
using System.Linq;
using Diag.CmdLineCommands;
using Diag.Telemetry;

namespace Diag
{
    public class CmdLine
    {
        public string[] Args { get; }
        public List<CmdLineSwitch> Commands { get; } = new List<CmdLineSwitch>();

        public CmdLine(string[] args)
        {
            Args = args;
        }

        /// <summary>
        /// Marks each command named in the arguments (as --name, -name or /name) as present; a
        /// command that takes a value takes the argument after its name.
        /// </summary>
        public void Init()
        {
            for (var i = 0; i < Args.Length; i++)
            {
                var command = Commands.FirstOrDefault(c => c.Name == Args[i].TrimStart('-', '/'));
                if (command != null)
                {
                    i += command.Parse(Args, i + 1);
                }
            }
        }

        public T FindCommand<T>(string name) where T : CmdLineSwitch
        {
            return Commands.OfType<T>().FirstOrDefault(c => c.Name == name);
        }
    }
}

namespace Diag.CmdLineCommands
{
    /// <summary>
    /// A command that is present or not.
    /// </summary>
    public class CmdLineSwitch
    {
        public string Name { get; }
        public bool IsPresent { get; private set; }

        public CmdLineSwitch(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Returns how many of the arguments from next on the command took.
        /// </summary>
        public virtual int Parse(string[] args, int next)
        {
            IsPresent = true;
            return 0;
        }
    }

    /// <summary>
    /// A command followed by one value, e.g. --sd-open report.sd.
    /// </summary>
    public class CmdLineStrArg : CmdLineSwitch
    {
        public string CmdLineValue { get; private set; }

        public CmdLineStrArg(string name) : base(name)
        {
        }

        public override int Parse(string[] args, int next)
        {
            base.Parse(args, next);
            if (next >= args.Length)
            {
                return 0;
            }
            CmdLineValue = args[next];
            return 1;
        }
    }

    public static class CmdLineShared
    {
        /// <summary>
        /// New commands on every call, so each command line keeps its own.
        /// </summary>
        public static List<CmdLineSwitch> Commands => new List<CmdLineSwitch>
        {
            new CmdLineStrArg("sd-open"),
            new CmdLineSwitch(NonProdTelemetry.TelDebug),
        };
    }
}
