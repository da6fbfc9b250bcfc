/*
 * Shows the fs news category from the moment it is built. Its StartGoHome, called from the base
 * constructor, also calls GoHome, so the home or offline page appears at once instead of waiting
 * for a later change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using aeroLang;
using quateNo;

namespace beltaRia
{
    public class FSOnlineNewsCtrl : OnlineNewsCtrl
    {
        protected override void StartGoHome()
        {
            CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
            GoHome();
        }

        protected override void UpdateURL(string in_strLanguage)
        {
            m_strUrlHome = "http://www.launcher-news.example/list_news.php?cat=fs&lang=" + in_strLanguage;
            m_urlHome = new Uri(m_strUrlHome);

            m_strUrlOld = m_strUrlHome;
            m_urlOld = new Uri(m_strUrlOld);
        }
    }
}
