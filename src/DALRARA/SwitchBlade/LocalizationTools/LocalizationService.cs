using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace DALRARA.SwitchBlade.LocalizationTools
{
    public class LocalizationService
    {
        private readonly ILocalizationXMLParser parser;
        private readonly ILocalizationAssetLocationMapper mapper;
        private readonly LocalizationLanguageProvider languageProvider;
        private readonly Dictionary<string, IDictionary<string, IDictionary<string, XElement>>> tables =
            new Dictionary<string, IDictionary<string, IDictionary<string, XElement>>>();

        public LocalizationService(ILocalizationXMLParser parser, ILocalizationAssetLocationMapper mapper,
                                   LocalizationLanguageProvider languageProvider)
        {
            this.parser = parser;
            this.mapper = mapper;
            this.languageProvider = languageProvider;
        }

        public string Language
        {
            get { return languageProvider.Language; }
        }

        public bool HasLocalizedString(string id, string category)
        {
            return Find(id, category) != null;
        }

        public string GetLocalizedString(string id, string category)
        {
            var entry = Find(id, category);
            if (entry == null)
            {
                Debug.LogWarning("No localized string '" + id + "' in category '" + category + "' for " + Language);
                return id;
            }
            return entry.Value;
        }

        public string GetAttribute(string attribute, string id, string category)
        {
            var entry = Find(id, category);
            return entry == null ? null : (string)entry.Attribute(attribute);
        }

        public UnityEngine.Object GetLocalizedResource(string assetName, Type type)
        {
            return Resources.Load(mapper.ResourcePath(Language, assetName), type)
                ?? Resources.Load(mapper.ResourcePath(languageProvider.DefaultLanguage, assetName), type);
        }

        private XElement Find(string id, string category)
        {
            if (id == null)
            {
                return null;
            }
            return Find(Table(Language), id, category) ?? Find(Table(languageProvider.DefaultLanguage), id, category);
        }

        private static XElement Find(IDictionary<string, IDictionary<string, XElement>> table, string id, string category)
        {
            IDictionary<string, XElement> entries;
            XElement entry;
            if (table.TryGetValue(category ?? string.Empty, out entries) && entries.TryGetValue(id, out entry))
            {
                return entry;
            }
            return null;
        }

        private IDictionary<string, IDictionary<string, XElement>> Table(string language)
        {
            IDictionary<string, IDictionary<string, XElement>> table;
            if (!tables.TryGetValue(language, out table))
            {
                var asset = Resources.Load<TextAsset>(mapper.StringsPath(language));
                table = asset == null ? new Dictionary<string, IDictionary<string, XElement>>() : parser.Parse(asset.text);
                tables[language] = table;
            }
            return table;
        }
    }
}
