/*
 * Builds the ConfigurationContext from Languages.xml in the application base folder. Each Category
 * under the root becomes a LanguageCategory, each Entry in it a LanguageEntry, and each Text a
 * LanguageText with its Lang attribute and inner text.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using aeroLang;

namespace beltaRia
{
    /// <summary>
    /// The program's language provider: reads Languages.xml beside the exe, where each
    /// Category holds Entry elements with one Text per language code.
    /// </summary>
    public class MInitLanguage : IContextProvider
    {
        public ConfigurationContext GetConfigurationContext()
        {
            ConfigurationContext context = new ConfigurationContext();
            // A missing or malformed file lets XDocument.Load throw out of this method, since
            // nothing here catches it.
            XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages.xml"));
            foreach (XElement cat in doc.Root.Elements("Category"))
            {
                // The (string) cast gives null for a missing attribute instead of throwing, so a
                // Category or Entry without an ID keeps a null ID.
                LanguageCategory category = new LanguageCategory { ID = (string)cat.Attribute("ID") };
                foreach (XElement ent in cat.Elements("Entry"))
                {
                    LanguageEntry entry = new LanguageEntry { ID = (string)ent.Attribute("ID") };
                    entry.LanguageTexts.AddRange(ent.Elements("Text").Select(t =>
                        new LanguageText { LanguageCode = (string)t.Attribute("Lang"), Value = t.Value }));
                    category.LanguageEntries.Add(entry);
                }
                context.LanguageCategories.Add(category);
            }
            return context;
        }
    }
}
