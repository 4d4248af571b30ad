namespace Diag.Lib
{
    public static class SdGuid
    {
        /// <summary>
        /// A new unique id, as 32 hex digits when noDashes is set, else with dashes.
        /// </summary>
        public static string Guid(bool noDashes)
        {
            return System.Guid.NewGuid().ToString(noDashes ? "N" : "D");
        }
    }
}
