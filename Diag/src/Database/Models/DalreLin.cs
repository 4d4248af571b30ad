/*
 * Plain data shapes for a report's database: commands run on a scan, their log lines, the views
 * they produce, mapped values, archived files and generated facts. SdCmdLog and SdView point back
 * to an SdCmd through SdCmdId, which View.AsSdView fills when given one. Every member is a
 * settable string, bool, number or time, so the classes hold no logic.
 */
using System;

namespace Diag.Database.Models.DalreLin
{
    public class SdCmd
    {
        public string Id { get; set; }
        public string ScanId { get; set; }
        public string Status { get; set; }
        public DateTimeOffset Started { get; set; }
        public DateTimeOffset Completed { get; set; }
        public double Seconds { get; set; }
        public string CompletedStatus { get; set; }
        public string CompletedMessage { get; set; }
        public string NameSpace { get; set; }
        public string Name { get; set; }
        public string Product { get; set; }
        /// <summary>
        /// Holds a command's kind as text, while Cmd exposes the same two kinds as the Unique enum.
        /// </summary>
        public string Unique { get; set; }
        public string Source { get; set; }
    }

    public class SdCmdLog
    {
        public DateTimeOffset Time { get; set; }
        public string SdCmdId { get; set; }
        public string ScanId { get; set; }
        public string Type { get; set; }
        public bool IsViewError { get; set; }
        public string Product { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class SdView
    {
        public string Id { get; set; }
        /// <summary>
        /// Null when View.AsSdView is called without a command id.
        /// </summary>
        public string SdCmdId { get; set; }
        public string Path { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// The view serialized with its runtime type, so subclass properties such as
        /// ViewArchives.Field are kept; Type holds that class name.
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// A named value that a product's data maps, e.g. a service (MapTypeStr "Service").
    /// </summary>
    public class SdMap
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ProductShortName { get; set; }
        /// <summary>
        /// SdServicesFact keeps only rows whose MapTypeStr is exactly "Service" and whose
        /// ProductShortName equals the enum name, e.g. "DlpAgent"; both comparisons are case
        /// sensitive.
        /// </summary>
        public string MapTypeStr { get; set; }
        public string Value { get; set; }
    }

    public enum SdArchiveEncoding
    {
        TextN,
    }

    /// <summary>
    /// A file archived in a report; ArchivePath names its entry in the report.
    /// </summary>
    public class SdArchiveNonDb
    {
        /// <summary>
        /// ViewEditorItem's second constructor sets ArchivePath and Path to the same value and
        /// leaves the other fields null.
        /// </summary>
        public string ArchivePath { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public string EncodingTypeStr { get; set; }
        public string DatabaseTypeStr { get; set; }
    }

    /// <summary>
    /// An archived file as the report's database lists it.
    /// </summary>
    public class SdArchive : SdArchiveNonDb
    {
        public string ProductShortNameStr { get; set; }
        public DateTimeOffset FsFileModified { get; set; }
        public bool IsEncrypted { get; set; }
    }

    public class SdFact
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ProductShortNameStr { get; set; }
        /// <summary>
        /// SdServicesFact joins one "name: value" line per service with Environment.NewLine, giving
        /// an empty string when nothing matches; Name is then e.g. "DlpAgent services".
        /// </summary>
        public string Value { get; set; }
    }
}
