/*
 * Describes sample fact scripts. Each entry pairs a product, a name and a description with a
 * resource string, and a static list holds three such samples.
 */
using System.Collections.Generic;

namespace Diag.Viewer.Win.Facts
{
    public class Example
    {
        public string Product { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Resource { get; set; }

        public Example(string product, string name, string description, string resource)
        {
            Product = product;
            Name = name;
            Description = description;
            Resource = resource;
        }


        /// <summary>
        /// The list is public, static and not read-only, so any caller that adds or removes entries
        /// changes it for every other reader; the resource strings are dotted names ending in
        /// ".cs".
        /// </summary>
        public static List<Example> Examples  = new List<Example>()
        {
            new Example("All", "DlpAgentServices", 
                "Create facts about DlpAgent's services using SdServicesFact",
                "Diag.Viewer.Win.Facts.DlpAgentServices.cs"),

            new Example("DlpAgent", "DlpAgentBrowserExtensions", 
                "Create facts about DlpAgent and the systems Browser Extensions", 
                "Diag.Viewer.Win.Facts.DlpAgentBrowserExtensions.cs"),

            new Example("SepAgent", "SepUrls", 
                "Create facts about Sep Urls", 
                "Diag.Viewer.Win.Facts.SepUrls.cs"),
        };
    }
}
