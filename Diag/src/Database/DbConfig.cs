using Realms;

namespace Diag.Database
{
    /// <summary>
    /// Where a report's database is.
    /// </summary>
    public class DbConfig
    {
        /// <summary>
        /// The database's name inside a report.
        /// </summary>
        public const string FileName = "sd.realm";

        public string Path { get; }

        public DbConfig(string path)
        {
            Path = path;
        }

        public Realm GetRealm()
        {
            return Realm.GetInstance(Path);
        }

        public Realm GetDbReader()
        {
            return GetRealm();
        }
    }
}
