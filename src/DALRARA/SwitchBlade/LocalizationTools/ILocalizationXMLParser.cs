using System.Collections.Generic;
using System.Xml.Linq;

namespace DALRARA.SwitchBlade.LocalizationTools
{
    public interface ILocalizationXMLParser
    {
        IDictionary<string, IDictionary<string, XElement>> Parse(string xml);
    }

    public class GeneralLocalizationXMLParser : ILocalizationXMLParser
    {
        public IDictionary<string, IDictionary<string, XElement>> Parse(string xml)
        {
            var categories = new Dictionary<string, IDictionary<string, XElement>>();
            foreach (var category in XDocument.Parse(xml).Root.Elements("category"))
            {
                string name = (string)category.Attribute("name") ?? string.Empty;
                IDictionary<string, XElement> entries;
                if (!categories.TryGetValue(name, out entries))
                {
                    entries = new Dictionary<string, XElement>();
                    categories[name] = entries;
                }
                foreach (var entry in category.Elements("string"))
                {
                    entries[(string)entry.Attribute("id")] = entry;
                }
            }
            return categories;
        }
    }
}
