using System;
using System.Linq;
using Diag.Database.Models.DalreLin;

namespace Diag.Facts.Win
{
    /// <summary>
    /// Generates a fact that lists the services the report's database maps for one product: its
    /// SdMap rows of type "Service", one "name: value" line each.
    /// </summary>
    public class SdServicesFact : FactCreator
    {
        public virtual ProductName.ProductShortName ProductShortName { get; set; }

        protected override FactStatus OnExecute(ISdFile sdFile)
        {
            var product = ProductShortName.ToString();
            using (var dbReader = sdFile.DbFile.GetDbReader())
            {
                var services = dbReader.All<SdMap>()
                    .Where(m => m.ProductShortName == product && m.MapTypeStr == "Service")
                    .Select(m => $"{m.Name}: {m.Value}");
                return FactStatus.GenerateFact(new SdFact
                {
                    Name = $"{product} services",
                    ProductShortNameStr = product,
                    Value = string.Join(Environment.NewLine, services),
                });
            }
        }
    }
}
