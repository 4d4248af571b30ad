/*
 * Starts the viewer application. It hooks process-wide crash handling first. It then points the
 * working directory at the executable's folder and registers views with the Splat locator,
 * including those in a shared UI assembly loaded from that folder. After that it sets global
 * viewer properties and menus, prepares a per-process temp folder, parses the command line, sets
 * telemetry ids and opens the log file, and preloads assemblies. It sends a run report before
 * handing over to WPF. If startup fails while loading assemblies, a message box names the failing
 * step and the exception is rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using Diag.Lib;
using Diag.Telemetry;
using Diag.Telemetry.Reporting;
using Diag.Ui.Services.Menu;
using Diag.Viewer.Win.Menu;
using Diag.Viewer.Win.Pages;
using DynamicData;
using ReactiveUI;
using Splat;

namespace BriroZa
{
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Hooked before anything else so that any later unhandled exception reaches the
            // handler. That includes failures in the rest of startup, when the log file is not yet
            // initialised and only telemetry is sent.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Holds the label shown in the startup error box; it is replaced just before the
            // shared UI assembly is loaded, so the box names the step that failed.
            var dllName = "DalreLinExtract";
            try
            {
                // GetEntryAssembly can return null under some hosts, hence the null-conditional;
                // in that case the working directory is left unchanged.
                var assemblyName = Assembly.GetEntryAssembly()?.Location;
                if (assemblyName != null)
                {
                    var dirName = Path.GetDirectoryName(assemblyName);
                    // The relative LoadFrom below resolves against the current directory, so this
                    // makes it find SdSharedUi.dll beside the executable rather than in the folder
                    // the app was launched from.
                    if (dirName != null)
                        Directory.SetCurrentDirectory(dirName);
                }

                Locator.CurrentMutable.RegisterViewsForViewModels(typeof(App).Assembly);
                // Added after the assembly scan; Splat resolves the most recent registration for a
                // service type, so this factory supplies the view for EditorPageVm.
                Locator.CurrentMutable.Register(() => new EditorPage(), typeof(IViewFor<EditorPageVm>));
                
                dllName = "SdSharedUi.dll";
                var sdSharedUiAssemblies = Assembly.LoadFrom(dllName);
                Locator.CurrentMutable.RegisterViewsForViewModels(sdSharedUiAssemblies);
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Joins every loader message with a comma separator, e.g. messages "A" and "B"
                // give "A, B".
                var loaderExceptionStr = new StringBuilder();
                foreach (var le in ex.LoaderExceptions)
                {
                    loaderExceptionStr.Append(loaderExceptionStr.Length == 0
                        ? le!.Message
                        : ", " + le!.Message);
                }

                MessageBox.Show($"Error starting up: Loading: {dllName}, Message: {ex.Message}, LoaderExceptions: {loaderExceptionStr}");
                // Rethrown after the message so startup stops instead of running with views
                // missing.
                throw;
            }
            catch (Exception exception)
            {
                MessageBox.Show($"Error starting up: Loading: {dllName}, Message: {exception.Message}");
                throw;
            }

            // Any request for System.Text.Json from here on is answered with the copy already
            // referenced by this application.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            Diag.Properties.Current.IsViewer = true;
            Diag.Telemetry.Properties.Current.Product = "symhelpviewer";
            Diag.Properties.Current.AppTitle = Diag.Properties.Current.ToolName;
            
            // Appended to the shared menu list in this order, so the File items come before the
            // Help items.
            MenuService.Current.Items.AddRange(ViewerFileMenu.Create());
            MenuService.Current.Items.AddRange(ViewerHelpMenu.Create());
            
            // Must run before anything that writes to the log or reads the command line, since
            // both are set up there.
            SetBaseAndPrivateTempDirs(e.Args);
            
            Assembly.Load("System.Data.DataSetExtensions");
            // The fact editor and SdScript look these up among the loaded assemblies.
            foreach (var name in new[] { "netstandard", "System.Linq", "System.Linq.Expressions", "System.Linq.Queryable", "MongoDB.Bson", "Realm" })
                Assembly.Load(name);

            // Sent only after the telemetry ids have been assigned inside
            // SetBaseAndPrivateTempDirs.
            new Run(Diag.Telemetry.Reporting.Run.EditionType.Viewer).Send();
            base.OnStartup(e);
        }

        private void SetBaseAndPrivateTempDirs(string[] args)
        {
            // The base directory is the temp folder resolved by GetEnvironmentTemp, not the
            // application folder.
            Diag.Properties.Current.BaseDir = GetEnvironmentTemp();
            var processId = Process.GetCurrentProcess().Id;
            // The private folder path is built from the base directory and the process id, so two
            // viewer instances running at once get separate folders.
            Diag.Properties.Current.PrivateTempDir = new Diag.TempFolder(Diag.SdFileTempFolder.BuildPath(Diag.Properties.Current.BaseDir, processId));
            Diag.Properties.Current.PrivateTempDir.Create();

            var cmdLine = new Diag.CmdLine(args);
            cmdLine.Commands.AddRange(Diag.CmdLineCommands.CmdLineShared.Commands);
            // Init runs only after the shared commands are added, so the arguments are parsed
            // against the full command set.
            cmdLine.Init();

            InitTelemetry();
            // Checked after telemetry ids are set and the arguments parsed; it only switches where
            // telemetry is sent.
            if (NonProdTelemetry.IsTelDebug(cmdLine))
                EnttTelemetry.use_debug_server = true;

            Diag.Properties.Current.CmdLine = cmdLine;
            // The log file also carries the process id, e.g. process 4120 logs to BriroZa4120.log
            // in the temp folder.
            var logFileName = Path.Combine(GetEnvironmentTemp(), $"BriroZa{processId}.log");
            Diag.LogFile.Current.Init(logFileName, cmdLine, false);
        }

        private string GetEnvironmentTemp()
        {
            // Tries the user-level TEMP variable, then the machine-level one, then
            // Path.GetTempPath; an unset variable yields null and falls through to the next
            // choice.
            return Environment.GetEnvironmentVariable("temp", EnvironmentVariableTarget.User)
                   ?? Environment.GetEnvironmentVariable("temp", EnvironmentVariableTarget.Machine)
                   ?? Path.GetTempPath();
        }
        
        /// <summary>
        /// Resolves the System.Text.Json dependency.
        /// </summary>
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The trailing comma limits the match to that exact simple name, whatever version is
            // requested; e.g. "System.Text.Json, Version=…" matches but a name that only starts
            // with System.Text.Json. does not.
            if (args.Name.StartsWith("System.Text.Json,"))
            {
                return typeof(System.Text.Json.JsonSerializer).Assembly;
            }

            // Returning null leaves the request unresolved, so the runtime reports its usual load
            // failure.
            return null;
        }

        void InitTelemetry()
        {
            // The machine id and the session id both come from the same SdGuid.Guid(true) call,
            // made afresh on each start.
            Diag.Telemetry.Properties.Current.MachineId = CreateMachineId();
            Diag.Telemetry.Properties.Current.SessionId = Diag.Lib.SdGuid.Guid(true);
        }

        protected string CreateMachineId()
        {
            return Diag.Lib.SdGuid.Guid(true);
        }

        /// <summary>
        /// Reports the crash to telemetry and, when the log file is ready, writes and flushes it
        /// there. Pending telemetry is always flushed, and the process exits with code 1 when the
        /// runtime says it is terminating.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                var logInited = Diag.LogFile.Current.IsInited;
                var logMsg = string.Empty;
                var exception = e.ExceptionObject as Exception;
                if (exception != null)
                {
                    // Telemetry is sent before the log check, so it is attempted even when logging
                    // is unavailable.
                    exception.SendTelemetry("Unknown source", "UnhandledException");
                    if (logInited)
                    {
                        Diag.LogFile.Current.WriteAlways($"Exception: {exception}");
                        // Flushed at once because the process may exit right after this handler.
                        Diag.LogFile.Current.Flush();
                        logMsg =
                            @$"The exception information has been sent to Alvovio and logged to the file: {Diag.LogFile.Current.Filename} ";
                    }
                    else
                    {
                        _ = @$"The exception information has been sent to Alvovio, but unable to log it.  Exception: {exception}";
                    }
                }
                else
                {
                    if (logInited)
                    {
                        Diag.LogFile.Current.WriteAlways($"ExceptionObject: {e.ExceptionObject}");
                        Diag.LogFile.Current.Flush();
                        logMsg =
                            @$"The exception information has been sent to Alvovio and logged to the file: {Diag.LogFile.Current.Filename} ";
                    }
                    else
                    {
                        _ = @$"The exception information has been sent to Alvovio, but unable to log it.  ExceptionObject: {e.ExceptionObject}";
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while reporting is shown to the user instead of escaping the
                // handler.
                MessageBox.Show("Exception while trying to log an unhandled exception");
            }
            finally
            {
                try
                {
                    // Failures here are swallowed so the exit below still runs.
                    Diag.Telemetry.EnttTelemetry.SendAllTelemetry();
                }
                catch
                {
                    // ignored
                }
                
                // Exit code 1 is used only when the runtime reports the exception as fatal;
                // otherwise the process keeps running.
                if (e.IsTerminating)
                    Environment.Exit(1);
            }
        }
    }
}
