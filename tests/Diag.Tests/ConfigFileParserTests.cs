/*
 * Tests ConfigFileParser's two lookups. LookupProperty works on given lines and gives null when
 * the key is missing. LookupFromFile reads a file, gives "" when the file is missing and logs that
 * file's path.
 */
using System.IO;
using Diag.Lib;
using Xunit;

namespace Diag.Tests
{
    /// <summary>
    /// Tests in one xUnit collection don't run in parallel, so this class doesn't race other users
    /// of the shared LogFile.Current.
    /// </summary>
    [Collection(nameof(LogFile))]
    public class ConfigFileParserTests
    {
        [Fact]
        public void LooksUpPropertyInLines()
        {
            // Each line guards a rule. "HostName2" must not match by prefix. The value is trimmed
            // but keeps the '=' that follows the first one. The earlier "HostName" line wins over
            // the later one.
            var lines = new[] { "HostName2 = other", " HostName = a=b ", "HostName = second" };
            Assert.Equal("a=b", ConfigFileParser.LookupProperty(lines, "HostName"));
            Assert.Null(ConfigFileParser.LookupProperty(lines, "Port"));
        }

        [Fact]
        public void LooksUpPropertyInFileAndLogsAMissingFile()
        {
            var dir = TestDir.Create();
            var file = Path.Combine(dir, "a.conf");
            // Mixed "\r\n" and "\n" endings and blank lines must not stop the lookup of "Name".
            File.WriteAllText(file, "\r\nPort=8080\r\n\r\nName = x\n");
            Assert.Equal("x", ConfigFileParser.LookupFromFile(file, "Name"));

            var log = Path.Combine(dir, "test.log");
            LogFile.Current.Init(log, new CmdLine(new string[0]), false);
            // A missing file gives "" rather than the null of the lines overload, and its path
            // goes to the log set up just above.
            Assert.Equal("", ConfigFileParser.LookupFromFile(Path.Combine(dir, "missing.conf"), "Port"));
            LogFile.Current.Flush();
            // FileShare.ReadWrite lets the read open the log even while LogFile may still hold it
            // for writing. The Flush before it puts the entry on disk.
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Assert.Contains("missing.conf", reader.ReadToEnd());
            }
        }
    }
}
