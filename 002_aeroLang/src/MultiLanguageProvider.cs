namespace aeroLang
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Globalization;
  using System.Threading;

  /// <summary>
  /// Multilanguage support
  /// </summary>
  public class MultiLanguageProvider
  {
    public const string ErrorDisplayText = "$UNDEFINED$";

    private static MultiLanguageProvider _instance;

    /// <summary>
    /// Singleton
    /// </summary>
    public static MultiLanguageProvider Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new MultiLanguageProvider();
        }

        return _instance;
      }
    }

    private readonly List<WeakReference> _listeners = new List<WeakReference>();
    private bool _isInitialized;
    private ConfigurationContext _configurationContext;

    private CultureInfo _currentCulture = CultureInfo.CurrentUICulture;

    private MultiLanguageProvider()
    {
    }

    private void OnCultureChanged()
    {
      // Remove potentially empty weak references
      foreach (var wr in this._listeners.ToArray())
      {
        IEventListener listener = (IEventListener)wr.Target;
        if (listener == null)
        {
          this._listeners.Remove(wr);
        }
        else
        {
          listener.InformCultureChanged();
        }
      }
    }

    public string GetCurLangName()
    {
      string language = Instance.CurrentCulture.TwoLetterISOLanguageName;
      if (language == "zh_TW")
      {
        language = "zh";
      }
      return language;
    }

    /// <summary>
    /// Adding a new listener
    /// </summary>
    public void AddListener(IEventListener listener)
    {
      WeakReference wr = new WeakReference(listener, true);
      this._listeners.Add(wr);
    }

    /// <summary>
    /// Removing a listener
    /// </summary>
    public void RemoveListener(IEventListener listener)
    {
      foreach (var wr in this._listeners.ToArray())
      {
        if (wr.Target == listener)
        {
          this._listeners.Remove(wr);
        }
      }
    }

    /// <summary>
    /// Get all languages that are configured
    /// </summary>
    public IEnumerable<CultureInfo> AllConfiguredCultures
    {
      get
      {
        List<CultureInfo> cultureInfos = this._configurationContext.LanguageCategories
          .SelectMany(it => it.LanguageEntries.SelectMany(it2 => it2.LanguageTexts))
          .Select(it => CultureInfo.CreateSpecificCulture(it.LanguageCode))
          .ToList();

        cultureInfos.Add(CultureInfo.InvariantCulture);

        return cultureInfos.Distinct();
      }
    }

    /// <summary>
    /// Setting the current language
    /// </summary>
    public CultureInfo CurrentCulture {
      get
      {
        return this._currentCulture;
      }
      set
      {
        this._currentCulture = value;
        Thread.CurrentThread.CurrentCulture = this._currentCulture;
        Thread.CurrentThread.CurrentUICulture = this._currentCulture;

        this.OnCultureChanged();
      }
    }

    /// <summary>
    /// Initialize with the given context provider
    /// </summary>
    public void Initialize(IContextProvider contextProvider)
    {
      this.AssertIsNotInitialized();
      this._configurationContext = contextProvider.GetConfigurationContext();

      this._isInitialized = true;
    }

    /// <summary>
    /// Get the value of a specific entry in a category
    /// </summary>
    /// <param name="categoryID">ID of the category</param>
    /// <param name="entryID">ID of the entry</param>
    public string GetValue(string categoryID, string entryID)
    {
      this.AssertIsInitialized();

      LanguageCategory category = this._configurationContext.LanguageCategories.FirstOrDefault(it => it.ID == categoryID);
      if (category == null)
      {
        return entryID;
      }
      LanguageEntry entry = category.LanguageEntries.FirstOrDefault(it => it.ID == entryID);
      if (entry == null)
      {
        return entryID;
      }
      
      LanguageText text = entry.LanguageTexts.Any(it => it.LanguageCode == this.CurrentCulture.TwoLetterISOLanguageName)
        ? entry.LanguageTexts.First(it => it.LanguageCode == this.CurrentCulture.TwoLetterISOLanguageName)
        : entry.LanguageTexts.FirstOrDefault();
      if (text == null)
      {
        return entryID;
      }

      return text.Value;
    }

    private void AssertIsInitialized()
    {
      if (!this._isInitialized)
      {
        throw new Exception("MultiLanguageProvider is not initialized.");
      }
    }

    private void AssertIsNotInitialized()
    {
      if (this._isInitialized)
      {
        throw new Exception("MultiLanguageProvider is already initialized.");
      }
    }
  }
}
