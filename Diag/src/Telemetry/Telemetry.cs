// The telemetry server is not rebuilt: EnttTelemetry stands in for it and writes each item it is
// sent as one line of a local file in the temp folder (DiagTelemetry.log, or DiagTelemetryDebug.log
// for the debug server).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Diag.CmdLineCommands;

namespace Diag.Telemetry
{
    public class Properties
    {
        public static Properties Current { get; } = new Properties();

        public string Product { get; set; }
        public string MachineId { get; set; }
        public string SessionId { get; set; }
    }

    public static class EnttTelemetry
    {
        public static bool use_debug_server;

        private static readonly ConcurrentQueue<string> Items = new ConcurrentQueue<string>();

        public static string FilePath => Path.Combine(Path.GetTempPath(), use_debug_server ? "DiagTelemetryDebug.log" : "DiagTelemetry.log");

        /// <summary>
        /// Queues one item, tab separated: time, product, machine, session, kind and data.
        /// </summary>
        public static void Enqueue(string kind, string data)
        {
            var p = Properties.Current;
            Items.Enqueue(string.Join("\t", DateTime.UtcNow.ToString("O"), p.Product, p.MachineId, p.SessionId, kind, data));
        }

        public static void SendAllTelemetry()
        {
            var lines = new List<string>();
            while (Items.TryDequeue(out var line))
            {
                lines.Add(line);
            }
            File.AppendAllLines(FilePath, lines);
        }
    }

    public static class NonProdTelemetry
    {
        public const string TelDebug = "tel-debug";

        public static bool IsTelDebug(CmdLine cmdLine)
        {
            return cmdLine.FindCommand<CmdLineSwitch>(TelDebug)?.IsPresent == true;
        }
    }

    public static class TelemetryExtensions
    {
        /// <summary>
        /// Queues the exception; it goes out with the next SendAllTelemetry.
        /// </summary>
        public static void SendTelemetry(this Exception exception, string source, string kind)
        {
            EnttTelemetry.Enqueue(kind, $"{source}: {exception.GetType().FullName}: {exception.Message}");
        }
    }
}

namespace Diag.Telemetry.Reporting
{
    public class Ping
    {
        protected virtual string Data => string.Empty;

        public void Send()
        {
            EnttTelemetry.Enqueue(GetType().Name, Data);
            EnttTelemetry.SendAllTelemetry();
        }
    }

    /// <summary>
    /// Sent once at each start of the program.
    /// </summary>
    public class Run : Ping
    {
        public enum EditionType
        {
            Viewer,
        }

        private readonly EditionType _edition;

        public Run(EditionType edition)
        {
            _edition = edition;
        }

        protected override string Data => _edition.ToString();
    }
}
