// Stand-in for LogJoint's main form (LogJoint is not served): a plain Windows Forms form whose
// "Open logs..." button asks the given function for files and shows their lines, each after its
// file's name.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LogJoint.UI
{
    public static class MainForm
    {
        public static Form Create(Func<string[]> requestFiles)
        {
            var form = new Form { Text = "LogJoint" };
            var lines = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
            var open = new Button { Dock = DockStyle.Top, Text = "Open logs..." };
            open.Click += (_, _) =>
            {
                foreach (var file in requestFiles())
                {
                    lines.Items.AddRange(File.ReadLines(file).Select(l => (object)$"{Path.GetFileName(file)}: {l}").ToArray());
                }
            };
            form.Controls.Add(lines);
            form.Controls.Add(open);
            return form;
        }
    }
}
