using Diag;
using Diag.Facts;
using Diag.Facts.Win;

// Generates a fact that lists DlpAgent's services: the report's SdMap rows of type "Service".
public class Fact : SdServicesFact
{
    public override ProductName.ProductShortName ProductShortName {get; set;} = ProductName.ProductShortName.DlpAgent;
}
