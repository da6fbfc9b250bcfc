namespace aeroLang
{
  /// <summary>
  /// Supplies the language texts that MultiLanguageProvider.Initialize reads once.
  /// </summary>
  public interface IContextProvider
  {
    ConfigurationContext GetConfigurationContext();
  }

  /// <summary>
  /// Told by MultiLanguageProvider when its CurrentCulture is set.
  /// </summary>
  public interface IEventListener
  {
    void InformCultureChanged();
  }
}
