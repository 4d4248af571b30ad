using System.IO;

namespace Diag
{
    /// <summary>
    /// The folder of one running program that holds the reports it opens.
    /// </summary>
    public class SdFileTempFolder
    {
        public string Path { get; }

        public SdFileTempFolder(string path)
        {
            Path = path;
        }

        public static string BuildPath(string baseDir, int processId)
        {
            return System.IO.Path.Combine(baseDir, "SdFiles", processId.ToString());
        }

        public void Create()
        {
            Directory.CreateDirectory(Path);
        }
    }

    public class TempFolder : SdFileTempFolder
    {
        public TempFolder(string path) : base(path)
        {
        }
    }
}
