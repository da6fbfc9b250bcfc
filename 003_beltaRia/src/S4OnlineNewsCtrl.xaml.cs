/*
 * Shows the simulation news category and, like the tr control, waits before loading. UpdateURL
 * installs ChangeNewsCategoryS4 as HomeElement's changeNewsCategoryS4 delegate, replacing any
 * earlier one. The first call of that delegate navigates home; after that, connection and language
 * changes take over.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using aeroLang;
using quateNo;

namespace beltaRia
{
    public class S4OnlineNewsCtrl : OnlineNewsCtrl
    {
        #region things to get event handling working
        /// <summary>
        /// Becomes true after the first ChangeNewsCategoryS4; C# sets it before the base
        /// constructor runs the overrides.
        /// </summary>
        bool m_bStarted = false;

        protected override void StartGoHome()
        {
            CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
        }

        protected override void UpdateURL(string in_strLanguage)
        {
            m_strUrlHome = "http://www.launcher-news.example/list_news.php?cat=simulation&lang=" + in_strLanguage;
            m_urlHome = new Uri(m_strUrlHome);

            m_strUrlOld = m_strUrlHome;
            m_urlOld = new Uri(m_strUrlOld);

            if (App.ShopModel != null)
            {
                App.ShopModel.HomeElement.changeNewsCategoryS4 = new garneRix.DataModel.DelChangeNewsCategory(ChangeNewsCategoryS4);
            }
        }

        /// <summary>
        /// Only the first call navigates; the flag makes repeated calls harmless.
        /// </summary>
        public void ChangeNewsCategoryS4()
        {
            // we need to show content
            if (m_bStarted == false)
            {
                GoHome();
                m_bStarted = true;
            }
        }
        #endregion
    }
}
