// Stand-in for RoslynPad's code editor and AvalonEdit's highlighting (the packages are not served):
// a plain text-editing control with a fixed-width font, and highlighting definitions that are
// only names.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Highlighting;
using Microsoft.CodeAnalysis;
using RoslynPad.Roslyn;

namespace RoslynPad.Editor
{
    public class ClassificationHighlightColors
    {
    }

    public class RoslynCodeEditor : TextBox
    {
        public RoslynCodeEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            FontFamily = new FontFamily("Consolas");
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        public RoslynHost? Host { get; private set; }
        public IHighlightingDefinition? SyntaxHighlighting { get; set; }

        /// <summary>
        /// Shows the document's text; the host is kept for the code that asks for it.
        /// </summary>
        public Task InitializeAsync(RoslynHost host, ClassificationHighlightColors colors, string workingDirectory, string documentText, SourceCodeKind sourceCodeKind)
        {
            Host = host;
            Text = documentText;
            return Task.CompletedTask;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public IHighlightingDefinition GetDefinition(string name) => new Definition(name);

        private record Definition(string Name) : IHighlightingDefinition;
    }
}
