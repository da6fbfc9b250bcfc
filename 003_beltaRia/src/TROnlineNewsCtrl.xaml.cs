/*
 * Shows the tr news category but does not navigate at startup. Each UpdateURL also installs
 * ChangeNewsCategoryTR as HomeElement's changeNewsCategoryTR delegate, replacing any earlier one.
 * The first call of that delegate loads the page; after that, only connection and language changes
 * navigate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using aeroLang;
using quateNo;

namespace beltaRia
{
    public class TROnlineNewsCtrl : OnlineNewsCtrl
    {
        /// <summary>
        /// Becomes true after the first ChangeNewsCategoryTR; C# runs this initializer before the
        /// base constructor calls the overrides.
        /// </summary>
        bool m_bStarted = false;

        protected override void StartGoHome()
        {
            CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
        }

        protected override void UpdateURL(string in_strLanguage)
        {
            m_strUrlHome = "http://www.launcher-news.example/list_news.php?cat=tr&lang=" + in_strLanguage;
            m_urlHome = new Uri(m_strUrlHome);

            m_strUrlOld = m_strUrlHome;
            m_urlOld = new Uri(m_strUrlOld);

            if (App.ShopModel != null)
            {            
                App.ShopModel.HomeElement.changeNewsCategoryTR = new garneRix.DataModel.DelChangeNewsCategory(ChangeNewsCategoryTR);
            }
        }

        /// <summary>
        /// Runs GoHome only on the first call; later calls do nothing.
        /// </summary>
        public void ChangeNewsCategoryTR()
        {
            // we need to show content
            if (m_bStarted == false)
            {
                GoHome();
                m_bStarted = true;
            }
        }
    }
}
