using System;
using System.IO;

namespace Diag.Tests
{
    static class TestDir
    {
        public static string Create()
        {
            return Directory.CreateTempSubdirectory("diag-tests-").FullName;
        }

        /// <summary>
        /// A file of the repository that the tests were built from.
        /// </summary>
        public static string InRepository(params string[] parts)
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Diag.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return Path.Combine(dir, Path.Combine(parts));
        }
    }
}
