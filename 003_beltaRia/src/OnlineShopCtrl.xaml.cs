/*
 * Shows the shop in a Windows Forms browser and keeps it on one of three targets: a
 * language-dependent home URL, the last ordinary page, or a local offline page. Language and
 * connection events rebuild the home URL or return to it. webBrowser_Navigated checks every
 * finished navigation: offline it forces the offline page, and online it sends iframe pages and
 * the offline page back to m_urlOld. Popup windows are cancelled and opened in the same control,
 * and Back and Forward follow the browser history after each navigation.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Interop;


using aeroLang;
using quateNo;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for OnlineShopCtrl.xaml
    /// </summary>
    public partial class OnlineShopCtrl : UserControl, IEventListener, InternetConnectionEventListener
    {
        /// <summary>
        /// The field initializer runs before the constructor, so the first state comes from the
        /// shop model and later changes are measured against it.
        /// </summary>
        bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;
        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }

        public virtual void InternetConnectionChanged()
        {
            try
            {
                // Only a change to connected sends the browser home. Losing the connection just
                // updates the flag, and the offline page appears when the next navigation
                // completes. Exceptions are swallowed here.
                bool is_change = this.InternetConnectionChange();
                if (is_change == true)
                {
                    this.GoHome();
                }
            }
            catch (Exception e)
            {
            }
        }

        private bool InternetConnectionChange()
        {
            // The flag is updated on any difference, but true is returned only when it goes from
            // offline to online.
            if (this.InternetConnection != InternetConnectionProvider.Instance.InternetConnection)
            {
                this.InternetConnection = InternetConnectionProvider.Instance.InternetConnection;
                if (this.InternetConnection == true)
                {
                    return (true);
                }
            }
            return (false);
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
                // LanguageChange has already swapped in the new home URL, so going home is needed
                // only when the language really changed.
                bool is_change = this.LanguageChange();
                if (is_change == true)
                {
                    this.GoHome();
                }
            }
            catch (Exception e)
            {
            }
        }

        private void UpdateLanguageURL()
        {
            // Only en and de have their own shops. Every other language maps to eu, which
            // UpdateURL's default branch turns into the English URL, so fr opens the same page as
            // en.
            switch (CultLanguage)
            {
                case "en":
                    this.UpdateURL("en");
                    break;
                case "de":
                    this.UpdateURL("de");
                    break;
                default:
                    this.UpdateURL("eu");
                    break;
            }
        }

        private bool LanguageChange()
        {
            string oldLang = CultLanguage;
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            if (oldLang != CultLanguage)
            {
                this.UpdateLanguageURL();

                return (true);
            }
            return (false);
        }

        private void StartGoHome()
        {
            // CultLanguage is set here without a comparison, so later LanguageChange calls compare
            // against the language used at start.
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            this.UpdateLanguageURL();
            this.GoHome();
        }

        private void UpdateURL(string in_strLanguage)
        {
            string url = "";
            switch (in_strLanguage)
            {
                case "en":
                    url = "http://en.shop.example/eshop.php?action=home&s_design=DEFAULT&shopfilter_category=Flight+Simulation&s_language=english";
                    break;
                case "de":
                    url = "http://www.shop.example/eshop.php?action=home&s_design=DEFAULT&shopfilter_category=Flight+Simulation&s_language=german";
                    break;
                default:
                    url = "http://en.shop.example/eshop.php?action=home&s_design=DEFAULT&shopfilter_category=Flight+Simulation&s_language=english";
                    break;
            }

            // m_urlOld is reset together with the home URL so a later iframe redirect returns to
            // the new home page, not to a page in the old language.
            m_urlHome = new Uri(url);
            m_urlOld = new Uri(url);
        }

        /// <summary>
        /// m_urlHome is the current home, m_urlOld the last page that was neither an iframe nor the
        /// offline page, and m_urlDummy the local offline page.
        /// </summary>
        Uri m_urlHome;
        Uri m_urlOld;
        Uri m_urlDummy;

        public OnlineShopCtrl()
        {
            // InitializeComponent must run before Init, which disables the buttons and navigates
            // m_webBrowser.
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
            
            this.Init();
        }

        void this_Loaded(object sender, RoutedEventArgs e)
        {
            this.AddWebBrowserEvents();
        }

        void this_Unloaded(object sender, RoutedEventArgs e)
        {
            this.RemoveWebBrowserEvents();
        }

        void Init()
        {
            btnBack.IsEnabled = false;
            btnForward.IsEnabled = false;
            

            string path = Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\offline_news.html";
            m_urlDummy = new Uri(path);


            MultiLanguageProvider.Instance.AddListener(this);
            InternetConnectionProvider.Instance.AddListener(this);
            this.StartGoHome();
        }

        void webBrowser_StatusTextChanged(object sender, EventArgs e)
        {
            txtSta.Text = m_webBrowser.StatusText;
        }

        public void Browser_NewWindow3(
            ref Object ppDisp,
            ref Boolean Cancel,
            UInt32 dwFlags,
            String bstrUrlContext,
            String bstrUrl
          )
        {
            // A popup's own window is cancelled and its URL loads here instead. The current page
            // is remembered first so Navigated can return to it, unless it is an iframe or the
            // offline page.
            if (this.CheckIframeURL(m_webBrowser.Url) == false)
            {
                m_urlOld = m_webBrowser.Url;
            }

            Cancel = true;
            m_webBrowser.Navigate(bstrUrl);
        }

        private bool CheckIframeURL(Uri url)
        {
            bool isIframe = false;

            string strpath = url.ToString();
            // A URL counts as an iframe when its text contains iframe anywhere. The offline page
            // is treated the same, so it is never stored as a return target.
            if (strpath.Contains("iframe") ||
                url == m_urlDummy)
            {
                isIframe = true;
            }

            return(isIframe);
        }

        void webBrowser_Navigated(object sender, EventArgs e)
        {
            if (m_webBrowser.Url == null)
            {
                txtURL.Text = "...";
            }
            else
            {
                // Online, iframe pages and a leftover offline page are replaced by m_urlOld.
                // Offline, any page but the offline one is replaced, and the comparison with
                // m_urlDummy stops a redirect loop.
                if (this.InternetConnection == true)
	            {
                    if(this.CheckIframeURL(m_webBrowser.Url) == true)
                    {
                        this.m_webBrowser.Navigate(m_urlOld);
                    }
	            }
                else
                {
                    if (m_webBrowser.Url != m_urlDummy)
                    {
                        this.m_webBrowser.Navigate(m_urlDummy);
                    }
                }

                // This shows the page that just completed, before any redirect started above has
                // finished.
                txtURL.Text = m_webBrowser.Url.ToString();
            }
            this.UpdateNaviBtns();
        }

        private void GoHome()
        {
            try
            {
                // Navigation is skipped when already home, so repeated Home clicks or events do
                // not reload the page; a malformed URI is ignored.
                if (m_webBrowser.Url != m_urlHome)
                {
                    m_webBrowser.Navigate(m_urlHome);
                }
            }
            catch (UriFormatException efe)
            {
            }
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

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.GoBack();
            e.Handled = true;
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            this.GoForward();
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
            this.GoHome();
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
