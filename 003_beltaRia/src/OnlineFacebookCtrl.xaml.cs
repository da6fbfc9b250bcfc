/*
 * Hosts a browser pane with back, forward, refresh, stop and home buttons, a URL box and a status
 * line, kept on a home page chosen per language. The constructor's Init builds the local offline
 * page URI, registers with the language and connection providers, and navigates home through
 * StartGoHome. Language and connection changes update cached state and send the browser home when
 * the change calls for it. Each completed navigation passes through webBrowser_Navigated, which
 * swaps in the offline page while disconnected and returns to the last real page in m_urlOld once
 * online.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using quateNo;
using aeroLang;

namespace beltaRia
{
    public partial class OnlineFacebookCtrl : UserControl,IEventListener,InternetConnectionEventListener
    {
        #region Membervariables

        // Internet Connection
        bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;
        /// <summary>
        /// Cached connection state, seeded from the shop model's flag when the control is created;
        /// InternetConnectionChange compares it with the provider's current value.
        /// </summary>
        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }

        /// <summary>
        /// Any exception is swallowed, so a failed check or navigation never reaches the caller.
        /// </summary>
        public virtual void InternetConnectionChanged()
        {
            try
            {
                bool bConnectionChanged = InternetConnectionChange();
                
                // Change url to server address
                if(bConnectionChanged) GoHome();
            }
            catch (Exception) {}
        }
        /// <summary>
        /// Returns true only on a switch to connected. Going offline updates the cache but returns
        /// false and navigates nowhere; webBrowser_Navigated shows the offline page on the next
        /// navigation.
        /// </summary>
        private bool InternetConnectionChange()
        {
            if (InternetConnection != InternetConnectionProvider.Instance.InternetConnection)
            {
                InternetConnection = InternetConnectionProvider.Instance.InternetConnection;
                if (InternetConnection)
                    return true;
            }
            return false;
        }

        string m_strCultLanguage = "";
        
        public string CultLanguage
        {
            get { return m_strCultLanguage; }
            set { m_strCultLanguage = value; }
        }
        public virtual void InformCultureChanged()
        {
            try
            {
                bool bLanguageChanged = LanguageChange();

                // Change url to server address
                if (bLanguageChanged) GoHome();
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Maps the language name to the code UpdateURL takes: "en" and "de" pass through, any
        /// other name becomes "eu", so "fr" yields UpdateURL("eu").
        /// </summary>
        void UpdateLanguageURL()
        {
            switch (CultLanguage)
            {
                case "en":
                    UpdateURL("en");
                    break;
                case "de":
                    UpdateURL("de");
                    break;
                default:
                    UpdateURL("eu");
                    break;
            }
        }

        /// <summary>
        /// Stores the provider's current language and rebuilds the home URL only when it differs
        /// from the previous value, so InformCultureChanged navigates with the new address.
        /// </summary>
        private bool LanguageChange()
        {
            string strLastLanguage = CultLanguage;
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            if (strLastLanguage != CultLanguage)
            {
                UpdateLanguageURL();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike LanguageChange, rebuilds the home URL unconditionally, so m_urlHome is set before
        /// the first GoHome even when the stored name already matches.
        /// </summary>
        void StartGoHome()
        {
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
            GoHome();
        }

        System.Uri m_urlHome;
        /// <summary>
        /// Return point used by webBrowser_Navigated when a navigation lands on an iframe or
        /// offline URL; UpdateURL resets it to the home page.
        /// </summary>
        System.Uri m_urlOld;
        System.Uri m_urlDummy;

        #endregion

        /// constructor
        public OnlineFacebookCtrl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
            Init();
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            AddWebBrowserEvents();
        }
        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveWebBrowserEvents();
        }

        /// init browser
        private void Init()
        {
            btnBack.IsEnabled = false;
            btnForward.IsEnabled = false;

            // The path depends on the process's working directory at startup, not on where the
            // executable lies.
            string strDummyDocument = System.IO.Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\offline_news.html";
            m_urlDummy = new Uri(strDummyDocument);

            MultiLanguageProvider.Instance.AddListener(this);
            InternetConnectionProvider.Instance.AddListener(this);

            // Wait a moment to set the right language name
            System.Threading.Thread.Sleep(10);

            // Always at the startup actualize with the current culture language
            StartGoHome();
        }

        private void webBrowser_StatusTextChanged(object sender, EventArgs e)
        {
            txtSta.Text = m_webBrowser.StatusText;            
        }

        /// <summary>
        /// Cancels the new window and loads its target in this browser. The current page is first
        /// saved as the return point, unless it is itself an iframe or offline page, so m_urlOld
        /// keeps pointing at a real page.
        /// </summary>
        public void Browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            if (!CheckIframeURL(m_webBrowser.Url))
            {
                m_urlOld = m_webBrowser.Url;
            }
            Cancel = true;
            m_webBrowser.Navigate(bstrUrl);
        }

        /// <summary>
        /// A URL counts as one to leave when its text contains "iframe" anywhere or it equals the
        /// offline page.
        /// </summary>
        private bool CheckIframeURL(System.Uri url)
        {
            bool bReturn = false;
            string stringUrl = url.ToString();
            if (stringUrl.Contains("iframe") || url == m_urlDummy) bReturn = true;
            return bReturn;
        }

        /// perform after each (!) navigation
        private void webBrowser_Navigated(object sender, EventArgs e)
        {
            // Online, landing on an iframe or offline URL goes back to m_urlOld, which also leaves
            // the offline page after reconnecting. Offline, any other page is replaced by the
            // offline one; the inequality check keeps it from re-navigating to itself.
            if (m_webBrowser.Url == null)
            {
                txtURL.Text = "...";
            }
            else
            {
                if (InternetConnection)
                {
                    if (CheckIframeURL(m_webBrowser.Url))
                    {
                        m_webBrowser.Navigate(m_urlOld);
                    }
                }
                else
                {
                    if (m_webBrowser.Url != m_urlDummy)
                        m_webBrowser.Navigate(m_urlDummy);
                }
                txtURL.Text = m_webBrowser.Url.ToString();
            }

            UpdateNaviBtns();
        }

        /// <summary>
        /// Navigates only when the browser is not already on the home page, so repeated Home clicks
        /// or notifications do not reload it.
        /// </summary>
        private void GoHome()
        {
            try
            {
                if (m_webBrowser.Url != m_urlHome)
                {
                    m_webBrowser.Navigate(m_urlHome);
                }
            }
            catch (System.UriFormatException) { }
        }

        private void GoBack()
        {
            if (m_webBrowser.CanGoBack)
            {
                m_webBrowser.GoBack();
            }
        }

        private void GoForward()
        {
            if (m_webBrowser.CanGoForward)
            {
                m_webBrowser.GoForward();
            }
        }

        /// <summary>
        /// Mirrors the browser's history onto the buttons after every navigation; Init disables
        /// both while history is empty.
        /// </summary>
        public void UpdateNaviBtns()
        {
            if (m_webBrowser.CanGoBack)
                btnBack.IsEnabled = true;
            else
                btnBack.IsEnabled = false;

            if (m_webBrowser.CanGoForward)
                btnForward.IsEnabled = true;
            else
                btnForward.IsEnabled = false;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            GoBack();
            e.Handled = true;
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            GoForward();
            e.Handled = true;
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            m_webBrowser.Refresh();
            e.Handled = true;
        }

        private void btnBreakUpdate_Click(object sender, RoutedEventArgs e)
        {
            m_webBrowser.Stop();
            e.Handled = true;
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            GoHome();
            e.Handled = true;
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Sets the home URL and the return point to the language's address and shows it in the URL
        /// box, so a later iframe redirect returns to the new home page.
        /// </summary>
        private void UpdateURL(string in_strLanguage)
        {
            string strForumURL = "";
            switch (in_strLanguage)
            {
                case "en":
                    strForumURL = "http://www.facebook.com/Telrebex";
                    break;
                case "de":
                    strForumURL = "http://www.facebook.com/Telrebex";
                    break;
                default:
                    strForumURL = "http://www.facebook.com/Telrebex";
                    break;
            }

            m_urlHome = new Uri(strForumURL);
            m_urlOld = new Uri(strForumURL);
            txtURL.Text = strForumURL;
        }

        /// <summary>
        /// Called on each Loaded and paired with RemoveWebBrowserEvents on Unloaded, so handlers
        /// run only while the control is loaded and are not added twice across reloads.
        /// </summary>
        private void AddWebBrowserEvents()
        {
            m_webBrowser.Navigated += webBrowser_Navigated;
            m_webBrowser.StatusTextChanged += webBrowser_StatusTextChanged;
        }

        private void RemoveWebBrowserEvents()
        {
            m_webBrowser.Navigated -= webBrowser_Navigated;
            m_webBrowser.StatusTextChanged -= webBrowser_StatusTextChanged;
        }



    }
}
