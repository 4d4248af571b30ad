using System;
using System.Linq;
using Diag.Database.Models.DalreLin;
using Diag.Facts;

// Generates a fact that lists the system's browser extensions (the report's SdMap rows of type
// "BrowserExtension"), marking the ones that DlpAgent installed.
public class Fact : FactCreator
{
    protected override FactStatus OnExecute(ISdFile sdFile)
    {
        using (var dbReader = sdFile.DbFile.GetDbReader())
        {
            var extensions = dbReader.All<SdMap>()
                .Where(m => m.MapTypeStr == "BrowserExtension")
                .Select(m => $"{m.Name}: {m.Value}" + (m.ProductShortName == "DlpAgent" ? " (DlpAgent)" : ""));
            return FactStatus.GenerateFact(new SdFact
            {
                Name = "DlpAgent browser extensions",
                ProductShortNameStr = "DlpAgent",
                Value = string.Join(Environment.NewLine, extensions),
            });
        }
    }
}
