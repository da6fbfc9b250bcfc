/*
 * Shows a fixed home page in a hosted browser and keeps it in step with two providers. The
 * language listener rebuilds the home URL from the current interface language, and the connection
 * listener tracks online state. Both send the browser home when their value changes. Pop-up
 * requests are opened in the same browser. After each navigation, webBrowser_Navigated redirects
 * iframe URLs back to the last remembered page, forces the local offline page when there is no
 * connection, and refreshes the address box and the back/forward buttons.
 */
using System;
using System.IO;
using System.Web;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using quateNo;
using aeroLang;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for OnlineTwitterCtrl.xaml
    /// </summary>
    public partial class OnlineTwitterCtrl : System.Windows.Controls.UserControl, IEventListener, InternetConnectionEventListener
    {
        /// <summary>
        /// Starts from the shop model's home element and is then kept in step with the provider by
        /// InternetConnectionChange; webBrowser_Navigated reads it to choose between the live page
        /// and the offline page.
        /// </summary>
        private bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;
        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }

        /// <summary>
        /// Called by InternetConnectionProvider as a registered listener. Only an offline-to-online
        /// change sends the browser home; any exception is swallowed so it does not reach the
        /// provider.
        /// </summary>
        public virtual void InternetConnectionChanged()
        {
            try
            {
                if (InternetConnectionChange())
                {
                    GoHome();
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Always stores the provider's current value, but returns true only when the value
        /// differed and is now online. Going offline returns false, so the offline page appears
        /// only at the next Navigated event.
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

        //
        // IEventListener
        //

        private string m_strCultLanguage = "";
        public string CultLanguage
        {
            get { return m_strCultLanguage; }
            set { m_strCultLanguage = value; }
        }

        /// <summary>
        /// Listener callback from MultiLanguageProvider; when the language has changed, the home
        /// URL is rebuilt before GoHome uses it.
        /// </summary>
        public virtual void InformCultureChanged()
        {
            try
            {
                if (LanguageChange())
                {
                    GoHome();
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Any language other than "en" or "de", for example "fr", falls back to the "eu" key.
        /// </summary>
        private void UpdateLanguageURL()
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
        /// Stores the current language and rebuilds the home URL only when it differs from the
        /// stored one: "en" to "de" returns true, while "de" to "de" returns false.
        /// </summary>
        private bool LanguageChange()
        {
            string l_strOldLanguage = CultLanguage;
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            if (l_strOldLanguage != CultLanguage)
            {
                UpdateLanguageURL();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used once at start-up. Unlike LanguageChange, it builds the home URL unconditionally,
        /// since no home URL exists yet.
        /// </summary>
        private void StartGoHome()
        {
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
            GoHome();
        }

        /// <summary>
        /// m_urlOld is the page to return to when an iframe URL loads; m_urlDummy is the local
        /// offline page.
        /// </summary>
        System.Uri m_urlHome;
        System.Uri m_urlOld;
        System.Uri m_urlDummy = null;

        private void UpdateURL(string in_strLanguage)
        {
            string l_strURL = "";
            switch (in_strLanguage)
            {
                case "en":
                    l_strURL = "http://twitter.com/SimNewsExample";
                    break;

                case "de":
                    l_strURL = "http://twitter.com/SimNewsExample";
                    break;

                default:
                    l_strURL = "http://twitter.com/SimNewsExample";
                    break;
            }

            // m_urlOld is reset together with the home URL, so the iframe fallback returns to the
            // new home page until a pop-up records another page.
            m_urlHome = new Uri(l_strURL);
            m_urlOld = new Uri(l_strURL);
            txtURL.Text = l_strURL;
        }

        /// <summary>
        /// Init runs inside the constructor, so the first navigation starts before Loaded calls
        /// AddWebBrowserEvents.
        /// </summary>
        public OnlineTwitterCtrl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(this_Loaded);
            Unloaded += new RoutedEventHandler(this_Unloaded);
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

        private void Init()
        {
            btnBack.IsEnabled = false;
            btnForward.IsEnabled = false;

            // offline design is a HTML site
            //
            String l_strUrl = Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\offline_news.html";
            // The path is built from the process's current directory, so it depends on where the
            // launcher was started.
            m_urlDummy = new Uri(l_strUrl);

            // The offline URI is set before the listeners register and before the first
            // navigation, because webBrowser_Navigated compares against it.
            MultiLanguageProvider.Instance.AddListener(this);
            InternetConnectionProvider.Instance.AddListener(this);
            System.Threading.Thread.Sleep(10);

            // start first activity
            //
            StartGoHome();
        }

        private void webBrowser_StatusTextChanged(object sender, EventArgs e)
        {
            txtSta.Text = m_webBrowser.StatusText;
        }

        /// <summary>
        /// Cancels the new window and opens its URL in this browser instead. The current page is
        /// kept as the return target unless it is an iframe URL or the offline page.
        /// </summary>
        public void Browser_NewWindow3(ref Object ppDisp, ref bool Cancel, uint dwFlags, String bstrUrlContext, String bstrUrl)
        {
            if (!CheckIframeURL(m_webBrowser.Url))
            {
                m_urlOld = m_webBrowser.Url;
            }
            Cancel = true;
            m_webBrowser.Navigate(bstrUrl);
        }

        /// <summary>
        /// A URL counts as an iframe when its text contains "iframe" anywhere, or when it equals
        /// the offline page; Uri equality compares values.
        /// </summary>
        private bool CheckIframeURL(Uri url)
        {
            bool bIframe = false;
            String strUrl = url.ToString();
            if (strUrl.Contains("iframe") || url == m_urlDummy)
            {
                bIframe = true;
            }
            return bIframe;
        }

        private void webBrowser_Navigated(object sender, EventArgs e)
        {
            if (m_webBrowser.Url == null)
            {
                txtURL.Text = "...";
                UpdateNaviBtns();
                return;
            }

            // Online, an iframe URL is replaced by the remembered page; offline, every page except
            // the offline one is replaced by it. These Navigate calls only start a new navigation,
            // so the address box below still shows the URL just loaded until the next Navigated
            // event.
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
            txtURL.Text = m_webBrowser.Url.ToString();
            UpdateNaviBtns();
        }

        /// <summary>
        /// Skips navigation when the browser is already at home; a UriFormatException is ignored.
        /// </summary>
        private void GoHome()
        {
            try
            {
                if (m_webBrowser.Url != m_urlHome)
                    m_webBrowser.Navigate(m_urlHome);
            }
            catch (System.UriFormatException)
            {
            }
        }

        private void GoBack()
        {
            if (m_webBrowser.CanGoBack)
                m_webBrowser.GoBack();
        }

        private void GoForward()
        {
            if (m_webBrowser.CanGoForward)
                m_webBrowser.GoForward();
        }

        /// <summary>
        /// Copies CanGoBack and CanGoForward onto the buttons. It is called from
        /// webBrowser_Navigated, because Init only disables the buttons.
        /// </summary>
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

        /// <summary>
        /// Each button handler marks the routed event handled so it does not bubble further.
        /// </summary>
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
