using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Diag.Database;
using Realms;

namespace Diag.Tests
{
    static class TestReport
    {
        /// <summary>
        /// Makes a .sd file in dir: a database that fill writes, and the given files, each under
        /// its ArchivePath.
        /// </summary>
        public static string Create(string dir, Action<Realm> fill, Dictionary<string, string> files = null)
        {
            var db = Path.Combine(dir, "made.realm");
            using (var realm = Realm.GetInstance(db))
            {
                realm.Write(() => fill(realm));
            }
            var sd = Path.Combine(dir, "r.sd");
            using (var zip = ZipFile.Open(sd, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(db, DbConfig.FileName);
                foreach (var file in files ?? new Dictionary<string, string>())
                {
                    using var writer = new StreamWriter(zip.CreateEntry(file.Key).Open());
                    writer.Write(file.Value);
                }
            }
            return sd;
        }
    }
}
