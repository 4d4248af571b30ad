using System;
using System.Linq;
using Diag.Database.Models.DalreLin;
using Diag.Facts;

// Generates a fact that lists the URLs that SepAgent uses: the report's SdMap rows of SepAgent
// of type "Url".
public class Fact : FactCreator
{
    protected override FactStatus OnExecute(ISdFile sdFile)
    {
        using (var dbReader = sdFile.DbFile.GetDbReader())
        {
            var urls = dbReader.All<SdMap>()
                .Where(m => m.ProductShortName == "SepAgent" && m.MapTypeStr == "Url")
                .Select(m => $"{m.Name}: {m.Value}");
            return FactStatus.GenerateFact(new SdFact
            {
                Name = "SepAgent URLs",
                ProductShortNameStr = "SepAgent",
                Value = string.Join(Environment.NewLine, urls),
            });
        }
    }
}
