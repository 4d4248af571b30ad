/*
 * Hosts a C# scripting editor page. When the RoslynPad editor control loads, it gets a Roslyn host
 * with references to the runtime, the fact library and Realm. It is then filled with either the
 * previously edited text or a starter Fact template. The control hands itself to the view model
 * through CodeEditor, and the view model's commands read and write that editor's Text to load
 * examples, open and save .cs files, and run the script. Running compiles the text through
 * SdScript, executes a new Fact against the page's UserData, and shows either the generated fact
 * or the compiler messages.
 */
using Diag.Database;
using Diag.Database.Models.DalreLin;
using Diag.Facts;
using Diag.Ui.Pages;
using ICSharpCode.AvalonEdit.Highlighting;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.Win32;
using Realms;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using RoslynPad.Editor;
using RoslynPad.Roslyn;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using System.Windows;

namespace Diag.Viewer.Win.Pages
{
    public partial class EditorPage : ReactiveUserControl<EditorPageVm>
    {
        public EditorPage()
        {
            InitializeComponent();
            // Command bindings live only while the control is active, and DisposeWith drops them
            // when it deactivates.
            this.WhenActivated(disposables =>
            {
                this.OneWayBind(ViewModel, v => v.RunCmd, x => x.runButton.Command)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, v => v.LoadCmd, x => x.loadButton.Command)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, v => v.SaveCmd, x => x.saveButton.Command)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, v => v.ExampleCmd, x => x.exampleButton.Command)
                    .DisposeWith(disposables);
            });
        }

        /// <summary>
        /// Starter script shown when no earlier text has been kept: a Fact class deriving from
        /// FactCreator whose OnExecute opens a database reader and returns FactStatus.Ok. RunCmd
        /// appends "new Fact().Execute" to whatever is compiled, so the text must define a class
        /// named Fact with a parameterless constructor.
        /// </summary>
        private static string FactSource = 
"""
using Diag;
using Diag.Database;
using Diag.Database.Models.DalreLin;
using Diag.Facts;
using Diag.Facts.Win;
using Diag.Lib;
using Realms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

public class Fact : FactCreator
{
    protected override FactStatus OnExecute(ISdFile sdFile)
    {
        using (var dbReader = sdFile.DbFile.GetDbReader())
        {
        }
        return FactStatus.Ok();
    }
}
""";

        private static string FactTestSource = 
"""
using Diag;
using Diag.Facts;
using Diag.Facts.Win;

public class Fact : SdServicesFact
{
    public override ProductName.ProductShortName ProductShortName {get; set;} = ProductName.ProductShortName.DlpAgent;
}
""";

        /// <summary>
        /// Static, so it is shared by every EditorPage and outlives a single control:
        /// OnItemUnloaded stores the text and the next OnItemLoaded restores it, while null means
        /// nothing has been stored yet.
        /// </summary>
        private static string? _editorText;
        /// <summary>
        /// Loaded handler of the editor control; it is async void, so the try below must catch
        /// every failure, and it reports the failure in a message box instead of letting it escape.
        /// </summary>
        private async void OnItemLoaded(object sender, EventArgs e)
        {
            try
            {
                RoslynCodeEditor editor = (RoslynCodeEditor)sender;
                if (ViewModel != null)
                {
                    // Gives the view model the live editor so its commands can read and replace
                    // the Text; while CodeEditor is null, RunCmd returns at once.
                    ViewModel.CodeEditor = editor;
                }

                // Single throws if no loaded assembly, or more than one, has a listed name. The
                // catch below then tells the user, and the editor stays uninitialised.
                var references = AppDomain.CurrentDomain.GetAssemblies();
                // Assemblies that supply RoslynPad's Windows editor services to the host;
                // Assembly.Load throws if either cannot be found, and the catch reports that.
                var hostAssemblies = new Assembly[]
                {
                    Assembly.Load("RoslynPad.Roslyn.Windows"),
                    Assembly.Load("RoslynPad.Editor.Windows"),
                };

                var hostRef = RoslynHostReferences.NamespaceDefault;
                // Metadata references the editor's completion and diagnostics resolve against: the
                // core library, the assembly holding SdFact, Realm, and named framework and BSON
                // assemblies taken from those already loaded in the AppDomain.
                var referenceAssemblies = new[]
                {
                    typeof(object).Assembly,
                    typeof(SdFact).Assembly,
                    typeof(Realm).Assembly,
                    references.Single(a => a.GetName().Name == "netstandard"),
                    references.Single(a => a.GetName().Name == "System.Runtime"),
                    references.Single(a => a.GetName().Name == "System.Linq"),
                    references.Single(a => a.GetName().Name == "System.Linq.Expressions"),
                    references.Single(a => a.GetName().Name == "System.Linq.Queryable"),
                    references.Single(a => a.GetName().Name == "MongoDB.Bson"),
                };

                // Adds the Realm import to the default namespace references and supplies the
                // assembly list above.
                var roslynHost = new RoslynHost(
                    hostAssemblies,
                    hostRef.With(null, ["Realm"], referenceAssemblies),
                    null,
                    null);

                // First load shows FactSource; later loads show whatever was in the editor when it
                // last unloaded, even an empty string, since only null falls back to the template.
                var docText = 
                    _editorText == null 
                        ? FactSource
                        : _editorText;
                // Script kind matches the CSharpScript compilation that RunCmd uses on the same
                // text.
                await editor.InitializeAsync(roslynHost, new ClassificationHighlightColors(), "C:\\WorkingDirectory", docText, SourceCodeKind.Script);
                editor.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("C#");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading the editor: " + ex.Message);
            }
        }

        private void OnItemUnloaded(object sender, RoutedEventArgs e)
        {
            // Stored so the text comes back on the next load, for instance after navigating away
            // from the page and back.
            _editorText = ((RoslynCodeEditor)sender).Text;
        }
    }

    /// <summary>
    /// View model behind the editor page; its four commands are created on activation and act on
    /// CodeEditor, which the view sets once the control has loaded.
    /// </summary>
    public class EditorPageVm : PageViewModel
    {
        public ReactiveCommand<Unit, Unit> ExampleCmd { get; set; }
        public ReactiveCommand<Unit, Unit> LoadCmd { get; set; }

        public override SdFileType ForSdFileType => SdFileType.Fact;

        public ReactiveCommand<Unit, Unit> RunCmd { get; set; }

        public ReactiveCommand<Unit, Unit> SaveCmd { get; set; }

        public RoslynCodeEditor? CodeEditor { get; set; }

        public EditorPageVm(UserData userData) : base(userData)
        {
            Id = "Editor";
            Title = "Editor";
        }

        protected override void OnActivated(CompositeDisposable disposables)
        {
            // Commands are created each time the view model is activated, replacing any earlier
            // instances.
            ExampleCmd = ReactiveCommand.Create((Unit p) => 
            {
                LoadExample();
            });
            LoadCmd = ReactiveCommand.Create((Unit p) => 
            {
                LoadFile();
            });
            SaveCmd = ReactiveCommand.Create((Unit p) => 
            {
                SaveFile();
            });
            // Compiles, runs and displays in one synchronous step on the calling thread; any
            // exception, including one thrown inside the fact, ends in the message box below.
            RunCmd = ReactiveCommand.Create((Unit p) => 
            {
                try
                {
                    if (CodeEditor == null)
                    {
                        return;
                    }

                    // Compiled as a script typed to FactCreator; warnings are counted but only
                    // errors stop the fact from running.
                    var script = SdScript<FactCreator>.Compile(CodeEditor.Text);
                    if (script.CompileOutput.Errors == 0)
                    {
                        // ContinueWith appends the expression new Fact().Execute, so the script's
                        // result is that method as a Func<ISdFile, FactResult>. Invoke(null) runs
                        // the script without globals, .Result waits for the delegate, and the
                        // delegate is then called with UserData as the ISdFile argument.
                        var factResult = script.Script
                            .ContinueWith<Func<ISdFile, FactResult>>("new Fact().Execute")
                            .CreateDelegate()
                            .Invoke(null)
                            .Result(UserData);

                        // Only a GenerateFact status opens the dialog; any other status finishes
                        // without showing anything.
                        if (factResult.Status.Status == Status.GenerateFact)
                        {
                            var showFact = new Ui.Dialogs.ShowFact();
                            showFact.ViewModel.Init(factResult.SdFact, UserData);
                            var res = showFact.ShowDialog();
                            if (res == false)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        // On any compile error the full message list is shown instead of running,
                        // including warnings and informational diagnostics.
                        var showCompileOutput = new Dialogs.ShowCompileOutput();
                        showCompileOutput.ViewModel.CompileOutput = script.CompileOutput;
                        showCompileOutput.ShowDialog();
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("Error running the fact: " + e.Message);
                }
            });
        }

        /// <summary>
        /// Replaces the editor text only when the picker returns true. The chosen example is read
        /// from an embedded resource of this assembly. For an unknown resource name,
        /// GetManifestResourceStream yields null and the StreamReader constructor then throws.
        /// </summary>
        private void LoadExample()
        {
            var examplesDlg = new Dialogs.ShowFactExamples();
            var res = examplesDlg.ShowDialog();
            if (res != true)
            {
                return;
            }

            var example = examplesDlg.ViewModel?.SelectedExample!;
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(example.Resource!))
            using (var sr = new StreamReader(stream))
            {
                CodeEditor!.Text = sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Cancelling the dialog leaves the editor unchanged; a chosen file replaces the whole
        /// text.
        /// </summary>
        private void LoadFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "C# file (*.cs)|*.cs";
            if (openFileDialog.ShowDialog() == true)
            {
                CodeEditor!.Text = File.ReadAllText(openFileDialog.FileName);
            }
        }

        private async Task RunCmdAsync()
        {
        }

        /// <summary>
        /// Writes the current editor text to the chosen path, overwriting an existing file;
        /// cancelling writes nothing.
        /// </summary>
        private void SaveFile()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "C# file (*.cs)|*.cs";
            if (saveFileDialog.ShowDialog() == true)
            {
                File.WriteAllText(saveFileDialog.FileName, CodeEditor!.Text);
            }
        }
    }
}
