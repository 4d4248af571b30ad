namespace Diag
{
    /// <summary>
    /// What the running program knows of itself, set at its start.
    /// </summary>
    public class Properties
    {
        public static Properties Current { get; } = new Properties();

        public bool IsViewer { get; set; }
        public string ToolName => "Diagnostic Tool";
        public string AppTitle { get; set; }
        public string BaseDir { get; set; }
        public TempFolder PrivateTempDir { get; set; }
        public CmdLine CmdLine { get; set; }
        /// <summary>
        /// The open report.
        /// </summary>
        public UserData UserData { get; set; }
    }

    public static class ProductName
    {
        public enum ProductShortName
        {
            DlpAgent,
            SepAgent,
        }
    }
}
