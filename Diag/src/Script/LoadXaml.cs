using System;
using System.Linq;
using System.Xml.Linq;

namespace Diag.Script
{
    /// <summary>
    /// Loads a command tree from an XML file, e.g. &lt;Xaml&gt;&lt;CommonViews /&gt;&lt;/Xaml&gt;:
    /// each element names a command class, its attributes set the command's properties and its
    /// child elements are the commands below it.
    /// </summary>
    public class LoadXaml : Cmd
    {
        public string File { get; set; }
        public override string NameSpace => new ObjectName().Namespace;

        protected override (Status status, string message) OnRun(UserData userData, Message message)
        {
            return (Status.Completed, string.Empty);
        }

        public Cmd Load()
        {
            return Create(XElement.Load(File));
        }

        /// <summary>
        /// Counts the loaded tree, with the trees that its own LoadXaml commands load.
        /// </summary>
        public int Count()
        {
            var cmd = Load();
            return cmd is Xaml xaml ? xaml.Count() : cmd.Flatten().Count();
        }

        private static Cmd Create(XElement element)
        {
            var type = typeof(Cmd).Assembly.GetTypes()
                .Single(t => t.IsSubclassOf(typeof(Cmd)) && t.Name == element.Name.LocalName);
            var cmd = (Cmd)Activator.CreateInstance(type);
            foreach (var attribute in element.Attributes())
            {
                type.GetProperty(attribute.Name.LocalName).SetValue(cmd, attribute.Value);
            }
            cmd.Cmds.AddRange(element.Elements().Select(Create));
            return cmd;
        }
    }
}
