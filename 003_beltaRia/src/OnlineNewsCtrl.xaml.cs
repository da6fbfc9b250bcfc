/*
 * Shows an online news page in a hosted Windows Forms browser and keeps it on the right address:
 * the category news page for the current language while online, or a local offline page while not.
 * The constructor registers the control with the connection and language providers, builds the
 * offline path and then the home URL. Both provider callbacks lead into GoHome, which picks the
 * home or offline page from the cached connection flag. Subclasses override UpdateURL to pick the
 * category and StartGoHome to decide whether to navigate at startup.
 */
using garneRix;
using quateNo;
using aeroLang;
using beltaRia;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Web;
using System.Windows.Forms;
using System.IO;
using System.Windows.Threading;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for OnlineNewsCtrl.xaml
    /// </summary>
    public partial class OnlineNewsCtrl : System.Windows.Controls.UserControl, aeroLang.IEventListener, quateNo.InternetConnectionEventListener
    {
        /// <summary>
        /// UpdateURL rebuilds the home and old addresses together on every language change; Init
        /// sets the dummy (offline page) address once.
        /// </summary>
        protected System.Uri m_urlHome;
        protected System.Uri m_urlOld;
        protected System.Uri m_urlDummy;

        protected string m_strUrlHome;
        protected string m_strUrlOld;
        protected string m_strUrlDummy;

        // ***************************************************************
        // ** Internet Connection Event Handling *************************

        protected bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;
        /// <summary>
        /// The backing field is seeded from App.ShopModel when the instance is created, before any
        /// constructor body runs, so App.ShopModel must exist by then. Within this control only
        /// InternetConnectionChange writes it afterwards.
        /// </summary>
        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }

        /// <summary>
        /// Navigates only when the connection comes back. Going offline just records the flag and
        /// leaves the current page in place; webBrowser_Navigated swaps in the offline page on the
        /// next navigation. Exceptions are swallowed so the callback never throws back into the
        /// provider.
        /// </summary>
        public virtual void InternetConnectionChanged()
        {
            try
            {
                bool bConnChange = this.InternetConnectionChange();
                if (bConnChange)
                {
                    this.GoHome();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For example, cached false and provider true stores true and returns true; cached true
        /// and provider false stores false but returns false.
        /// </summary>
        private bool InternetConnectionChange()
        {
            if (this.InternetConnection != quateNo.InternetConnectionProvider.Instance.InternetConnection)
            {
                this.InternetConnection = quateNo.InternetConnectionProvider.Instance.InternetConnection;

                if (this.InternetConnection == true)
                {
                    return true;
                }
            }

            return false;
        }

        // ***************************************************************
        // ** Culture Event Handling *************************************

        private string m_strCultLanguage = "";

        /// <summary>
        /// Starts as "", so the first LanguageChange counts any non-empty language name as a
        /// change.
        /// </summary>
        public string CultLanguage
        {
            get { return this.m_strCultLanguage; }
            set { this.m_strCultLanguage = value; }
        }

        /// <summary>
        /// Reloads only when the language really changed; exceptions are swallowed like the
        /// connection callback.
        /// </summary>
        public virtual void InformCultureChanged()
        {
            try
            {
                bool bLangChange = LanguageChange();
                if (bLangChange == true)
                {
                    this.GoHome();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only "de" gets its own feed; everything else uses "eu". For example, "en" gives lang=eu,
        /// "fr" gives lang=eu and "de" gives lang=de.
        /// </summary>
        protected void UpdateLanguageURL()
        {
            switch (CultLanguage)
            {
                case "en":
                    UpdateURL("eu"); break;
                case "de":
                    UpdateURL("de"); break;
                default:
                    UpdateURL("eu"); break;
            }
        }

        /// <summary>
        /// Stores the provider's current language and rebuilds the URLs only when it differs from
        /// the stored one.
        /// </summary>
        private bool LanguageChange()
        {
            string strTemp = CultLanguage;
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();

            if (strTemp != CultLanguage)
            {
                UpdateLanguageURL();
                return true;
            }

            return false;
        }

        /// <summary>
        /// This base version only prepares the URLs and does not navigate, so the first page load
        /// waits for a connection or language change. It is called from the constructor through
        /// Init, so overrides run before derived constructor bodies.
        /// </summary>
        protected virtual void StartGoHome()
        {
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
        }

        /// <summary>
        /// For example, "de" gives ...cat=fs&amp;lang=de; the old address is kept equal to the home
        /// address.
        /// </summary>
        protected virtual void UpdateURL(string in_strLanguage)
        {
            this.m_strUrlHome = "http://www.launcher-news.example/list_news.php?cat=fs&lang=" + in_strLanguage;
            this.m_urlHome = new Uri(m_strUrlHome);

            m_strUrlOld = this.m_strUrlHome;
            m_urlOld = new Uri(m_strUrlOld);
        }

        // ###############################################################
        // ### Initialization and Construction ###########################

        public OnlineNewsCtrl()
        {
            // InitializeComponent must come first so m_webBrowser exists before Init, whose
            // StartGoHome may navigate.
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);

            Init();
        }

        /// <summary>
        /// The browser event hookup is tied to the control's Loaded/Unloaded lifetime, which WPF
        /// can raise more than once.
        /// </summary>
        void this_Loaded(object sender, RoutedEventArgs e)
        {
            AddWebBrowserEvents();
        }

        void this_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveWebBrowserEvents();
        }

        /// <summary>
        /// The dummy address is built before StartGoHome, so an override that calls GoHome while
        /// offline already has a target.
        /// </summary>
        protected void Init()
        {
            // connect event handling
            quateNo.InternetConnectionProvider.Instance.AddListener(this);

            // init URL for dummy
            this.m_strUrlDummy = Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\offline_news.html";
            // Resolved against the process's current directory at construction, not the
            // executable's folder.
            this.m_urlDummy = new Uri(m_strUrlDummy);

            // receive event for culture changes
            MultiLanguageProvider.Instance.AddListener(this);

            StartGoHome();
        }

        // ###############################################################
        // ### NewWindowsEventHandler ####################################

        public void m_webBrowser_Navigating(Object sender, WebBrowserNavigatingEventArgs e)
        {
            // While offline every navigation is let through, so the offline redirect in
            // webBrowser_Navigated can happen.
            if (this.InternetConnection == false)
            {
                return;
            }

            string strTemp = e.Url.ToString();

            // Compares the exact string form of the request with the stored strings; anything else
            // is cancelled while online.
            if (strTemp != m_strUrlHome && strTemp != m_strUrlDummy)
            {
                e.Cancel = true;
            }
        }

        // ###############################################################
        // ### Event Handling ############################################

        void webBrowser_Navigated(object sender, EventArgs e)
        {
            // Redirects any page loaded while offline to the offline page; the check against the
            // dummy ends the cycle once it is shown.
            if (this.m_webBrowser.Url != null &&
                this.InternetConnection == false &&
                this.m_webBrowser.Url != this.m_urlDummy)
            {
                this.m_webBrowser.Navigate(this.m_urlDummy);
            }
        }

        void webBrowser_StatusTextChanged(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Cancels the new window and opens its URL in this same browser.
        /// </summary>
        public void Browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            Cancel = true;
            this.m_webBrowser.Navigate(bstrUrl);
        }

        // ###############################################################
        // ### Member functions ##########################################

        protected void GoHome()
        {
            try
            {
                // Navigates only when the target differs from the page shown, so repeated calls do
                // not reload it.
                if (this.InternetConnection == false)
                {
                    if (this.m_webBrowser.Url != this.m_urlDummy)
                    {
                        this.m_webBrowser.Navigate(this.m_urlDummy);
                    }
                }
                else
                {
                    if (this.m_webBrowser.Url != this.m_urlHome)
                    {
                        this.m_webBrowser.Navigate(this.m_urlHome);
                    }
                }
            }
            catch (UriFormatException)
            {
            }
        }

        private void GoBack()
        {
            // The CanGoBack and CanGoForward checks keep history calls from running with nothing
            // to go to.
            if (this.m_webBrowser.CanGoBack)
            {
                this.m_webBrowser.GoBack();
            }
        }

        private void GoForward()
        {
            if (this.m_webBrowser.CanGoForward)
            {
                this.m_webBrowser.GoForward();
            }
        }

        private void AddWebBrowserEvents()
        {
            m_webBrowser.Navigated += webBrowser_Navigated;
            m_webBrowser.StatusTextChanged += webBrowser_StatusTextChanged;
            m_webBrowser.Navigating += m_webBrowser_Navigating;
        }

        private void RemoveWebBrowserEvents()
        {
            m_webBrowser.Navigated -= webBrowser_Navigated;
            m_webBrowser.StatusTextChanged -= webBrowser_StatusTextChanged;
            m_webBrowser.Navigating -= m_webBrowser_Navigating;
        }

    }
}
