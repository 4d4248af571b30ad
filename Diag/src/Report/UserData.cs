using System.IO;
using System.IO.Compression;
using Diag.Database;
using Diag.Facts;

namespace Diag
{
    /// <summary>
    /// One opened report: a .sd file, a zip that holds the report's database and its archived
    /// files, each under its ArchivePath.
    /// </summary>
    public class UserData : ISdFile
    {
        public string Source { get; }
        public DbConfig DbConfig { get; }
        public DbConfig DbFile => DbConfig;
        /// <summary>
        /// Where archived files are extracted to.
        /// </summary>
        public string ArchiveDir { get; }
        public ArchiveReader ArchiveReader { get; }

        /// <summary>
        /// Extracts the report's database into workDir; a report that does not exist yet starts
        /// with an empty database there.
        /// </summary>
        public UserData(string source, string workDir)
        {
            Source = source;
            ArchiveDir = Path.Combine(workDir, "Archive");
            Directory.CreateDirectory(ArchiveDir);
            DbConfig = new DbConfig(Path.Combine(workDir, DbConfig.FileName));
            ArchiveReader = new ArchiveReader(source);
            if (File.Exists(source))
            {
                ArchiveReader.Read(DbConfig.FileName, workDir, true);
            }
        }
    }

    public class ArchiveReader
    {
        private readonly string _source;

        public ArchiveReader(string source)
        {
            _source = source;
        }

        /// <summary>
        /// Extracts the report's entry of that name into targetDir, under its own file name.
        /// </summary>
        public void Read(string name, string targetDir, bool overwrite)
        {
            using (var zip = ZipFile.OpenRead(_source))
            {
                var entry = zip.GetEntry(name) ?? throw new FileNotFoundException($"{name} is not archived in {_source}", name);
                entry.ExtractToFile(Path.Combine(targetDir, Path.GetFileName(name)), overwrite);
            }
        }
    }
}
