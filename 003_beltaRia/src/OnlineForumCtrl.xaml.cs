/*
 * A control that hosts an embedded browser on a forum home page, with back, forward, refresh, stop
 * and home buttons. The constructor registers with the language and connection providers and
 * navigates home for the current language. A language change or a regained connection navigates
 * home again. The Navigated handler sends pages whose URL contains "iframe" back to m_urlOld and,
 * while offline, redirects to a local offline page. Browser events are attached on Loaded and
 * detached on Unloaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using aeroLang;
using quateNo;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for OnlineForumCtrl.xaml
    /// </summary>
    public partial class OnlineForumCtrl : System.Windows.Controls.UserControl, IEventListener, InternetConnectionEventListener
    {
        /// <summary>
        /// Rebuilt by UpdateURL on each language change; GoHome navigates to it.
        /// </summary>
        private Uri m_urlHome = null;
        /// <summary>
        /// The page to return to when a navigation lands on an iframe URL; Browser_NewWindow3 and
        /// UpdateURL keep it off iframe and offline pages.
        /// </summary>
        private Uri m_urlOld = null;
        /// <summary>
        /// The local offline page; Init builds it from the current working directory.
        /// </summary>
        private Uri m_urlDummy = null;
        /// <summary>
        /// The field initializer runs before the constructor body and reads App.ShopModel, so the
        /// shop model must exist when the control is created.
        /// </summary>
        private bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;

        ///////////////////////////////////////////////////////////////////////////////////////////
        // InternetConnectionEventListener

        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }

        /// <summary>
        /// Any exception from the change check or the navigation is caught and dropped here.
        /// </summary>
        public virtual void InternetConnectionChanged()
        {
            try
            {
                bool bChange = InternetConnectionChange();
                if (bChange)
                {
                    GoHome();
                }
            }
            catch (Exception)
            {
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private bool InternetConnectionChange()
        {
            // Navigates home only on a change from offline to online. Going offline updates the
            // flag but returns false, so later navigations are redirected to the offline page by
            // webBrowser_Navigated. For example, false to true returns true, and true to false
            // returns false.
            if (InternetConnection != InternetConnectionProvider.Instance.InternetConnection)
            {
                InternetConnection = InternetConnectionProvider.Instance.InternetConnection;
                if (InternetConnection)
                {
                    return true;
                }
            }
            return false;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // CultChangeEventListener

        public string CultLanguage
        {
            get { return m_strCultLanguage; }
            set { m_strCultLanguage = value; }
        }
        /// <summary>
        /// Starts empty; StartGoHome sets it before the first navigation.
        /// </summary>
        private string m_strCultLanguage = "";

        public virtual void InformCultureChanged()
        {
            try
            {
                bool bChange = LanguageChange();
                if (bChange)
                {
                    GoHome();
                }
            }
            catch (Exception)
            {
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void UpdateLanguageURL()
        {
            // Only "en" and "de" get their own key; every other language name falls back to "eu".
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

        ///////////////////////////////////////////////////////////////////////////////////////////

        private bool LanguageChange()
        {
            // URLs are rebuilt only when the language name actually changed, and true tells
            // InformCultureChanged to navigate home.
            string strOld = CultLanguage;
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            if (strOld != CultLanguage)
            {
                UpdateLanguageURL();
                return true;
            }
            return false;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void StartGoHome()
        {
            // Unlike LanguageChange, this always rebuilds the URLs and navigates, which the first
            // load needs.
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
            GoHome();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void UpdateURL(string in_strLanguage)
        {
            string strURL = "";
            switch (in_strLanguage)
            {
                case "en":
                    strURL = @"http://forum.example/";
                    break;
                case "de":
                    strURL = @"http://forum.example/";
                    break;
                default:
                    strURL = @"http://forum.example/";
                    break;
            }
            // Both the home and the return target move to the new address, so an iframe redirect
            // after a language switch returns to the new home page.
            m_urlHome = new Uri(strURL);
            m_urlOld = new Uri(strURL);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public OnlineForumCtrl()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
            // Init navigates from the constructor, while the Navigated and StatusTextChanged
            // handlers are attached only on Loaded.
            Init();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            AddWebBrowserEvents();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveWebBrowserEvents();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void Init()
        {
            btnBack.IsEnabled = false;
            btnForward.IsEnabled = false;

            // The path depends on the process's current working directory.
            string curDir = Directory.GetCurrentDirectory();
            string path = curDir + @"\aeroCom\res\htdocs\offline_news.html";
            m_urlDummy = new Uri(path);

            // Registration makes the providers call InformCultureChanged and
            // InternetConnectionChanged on this control.
            MultiLanguageProvider.Instance.AddListener(this);
            InternetConnectionProvider.Instance.AddListener(this);

            System.Threading.Thread.Sleep(10);

            StartGoHome();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void webBrowser_StatusTextChanged(object sender, EventArgs e)
        {
            // Mirrors the browser's status line into txtSta.
            this.txtSta.Text = m_webBrowser.StatusText;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public void Browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            // The new window request is cancelled and its URL opened in this browser. The current
            // page becomes the return target only if it is neither an iframe page nor the offline
            // page.
            if (CheckIframeURL(m_webBrowser.Url) == false)
            {
                m_urlOld = m_webBrowser.Url;
            }
            Cancel = true;
            m_webBrowser.Navigate(bstrUrl);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private bool CheckIframeURL(Uri url)
        {
            bool bRet = false;
            // The check is a substring test on the whole URL, so "iframe" anywhere in the path or
            // query matches; the offline page is matched by Uri equality.
            string str = url.ToString();
            if (str.Contains("iframe") || url == m_urlDummy)
            {
                bRet = true;
            }
            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void webBrowser_Navigated(object sender, EventArgs e)
        {
            if (m_webBrowser.Url == null)
            {
                // A null Url shows "..." in the address box.
                txtURL.Text = "...";
            }
            else
            {
                // Each Navigate here raises Navigated again. Online, an iframe page is replaced by
                // m_urlOld, which is kept free of iframe URLs. Offline, every page except the
                // offline one is replaced by it, and that second pass then stops.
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
                    {
                        m_webBrowser.Navigate(m_urlDummy);
                    }
                }
                // Shows the URL just reached, even when a redirect was issued above.
                txtURL.Text = m_webBrowser.Url.ToString();
            }

            // Back and forward follow the browser history after every navigation.
            UpdateNaviBtns();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void GoHome()
        {
            try
            {
                // Navigation is skipped when the browser is already on the home page; a
                // UriFormatException from the browser is dropped.
                if (m_webBrowser.Url != m_urlHome)
                {
                    m_webBrowser.Navigate(m_urlHome);
                }
            }
            catch (UriFormatException)
            {
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void GoBack()
        {
            if (m_webBrowser.CanGoBack)
            {
                m_webBrowser.GoBack();
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void GoForward()
        {
            if (m_webBrowser.CanGoForward)
            {
                m_webBrowser.GoForward();
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public void UpdateNaviBtns()
        {
            if (m_webBrowser.CanGoBack)
            {
                btnBack.IsEnabled = true;
            }
            else
            {
                btnBack.IsEnabled = false;
            }
            if (m_webBrowser.CanGoForward)
            {
                btnForward.IsEnabled = true;
            }
            else
            {
                btnForward.IsEnabled = false;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // buttons

        private void btnBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GoBack();
            e.Handled = true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnForward_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GoForward();
            e.Handled = true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_webBrowser.Refresh();
            e.Handled = true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnBreakUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_webBrowser.Stop();
            e.Handled = true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnHome_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GoHome();
            e.Handled = true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnTest_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The test button only marks the event handled.
            e.Handled = true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void AddWebBrowserEvents()
        {
            // Attaching on Loaded and detaching on Unloaded keeps one subscription of each handler
            // across reloads of the control.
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
