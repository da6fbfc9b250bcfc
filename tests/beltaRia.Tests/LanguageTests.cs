/*
 * Checks that setting the culture on the shared language provider informs each registered listener
 * and changes the translated text, and that lookups for unknown categories or entries return the
 * id. The class registers itself as a listener and counts notifications in a field.
 */
using System.Globalization;
using aeroLang;
using Xunit;

namespace beltaRia.Tests
{
    public class LanguageTests : IEventListener
    {
        /// <summary>
        /// Raised once per culture assignment, so two switches in one test give 2.
        /// </summary>
        private int m_nInformed = 0;

        void IEventListener.InformCultureChanged()
        {
            m_nInformed++;
        }

        [Fact]
        public void CultureSwitchInformsListenersAndTranslates()
        {
            Languages.Init();
            MultiLanguageProvider.Instance.AddListener(this);
            MultiLanguageProvider.Instance.CurrentCulture = new CultureInfo("de");
            Assert.Equal("Abbrechen", MultiLanguageProvider.Instance.GetValue("MP", "id_cancel"));
            MultiLanguageProvider.Instance.CurrentCulture = new CultureInfo("en");
            Assert.Equal("Cancel", MultiLanguageProvider.Instance.GetValue("MP", "id_cancel"));
            Assert.Equal(2, m_nInformed);
            // The provider is a shared instance, so removing the listener keeps later culture
            // changes from calling this object.
            MultiLanguageProvider.Instance.RemoveListener(this);
        }

        [Fact]
        public void UnknownCategoryOrEntryGivesTheIdBack()
        {
            Languages.Init();
            Assert.Equal("id_nowhere", MultiLanguageProvider.Instance.GetValue("MP", "id_nowhere"));
            // An unknown category falls back to the id just as an unknown entry does.
            Assert.Equal("id_cancel", MultiLanguageProvider.Instance.GetValue("NoCategory", "id_cancel"));
        }
    }
}
