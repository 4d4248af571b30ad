using System.IO;

namespace Diag.Tests
{
    static class TestDir
    {
        public static string Create()
        {
            return Directory.CreateTempSubdirectory("diag-tests-").FullName;
        }
    }
}
