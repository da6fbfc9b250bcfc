namespace aeroLang
{
  using System.Collections.Generic;

  /// <summary>
  /// All language texts: categories hold entries, entries hold one text per language code.
  /// </summary>
  public class ConfigurationContext
  {
    public List<LanguageCategory> LanguageCategories = new List<LanguageCategory>();
  }

  public class LanguageCategory
  {
    public string ID;
    public List<LanguageEntry> LanguageEntries = new List<LanguageEntry>();
  }

  public class LanguageEntry
  {
    public string ID;
    public List<LanguageText> LanguageTexts = new List<LanguageText>();
  }

  public class LanguageText
  {
    public string LanguageCode;
    public string Value;
  }
}
