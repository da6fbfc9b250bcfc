using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Threading;

using aeroLang;
using quateNo;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for OnlineTwitterCtrl.xaml
    /// </summary>
    public partial class OnlineTwitterCtrl : UserControl, IEventListener, InternetConnectionEventListener
    {
        #region InternetConnection Handling
        /// <summary>
        /// Starts from the shop model's connection state, so the first provider event after start
        /// only counts as a change if that state differs.
        /// </summary>
        private bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;
        
        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }
        #endregion
        #region InternetConnection Observer
        // Honest observer for InternetConnectionEventListener
        public virtual void InternetConnectionChanged()
        {
            // Exceptions from listener callbacks are swallowed so a failed reload never reaches
            // the provider that raised the event.
            try
            {
                // check Internet connection change
                bool bChanged = InternetConnectionChange();
                // if change navigate
                if (bChanged)
                {
                    GoHome();
                }
            }
            catch (Exception Ex)
            {
            }
        }
        // Check if the internet connection has changed
        private bool InternetConnectionChange()
        {
            if (InternetConnection != InternetConnectionProvider.Instance.InternetConnection)
            {
                // The stored state is updated on every difference, so a drop to offline is
                // remembered and the next return online is seen as a change.
                InternetConnection = InternetConnectionProvider.Instance.InternetConnection;
                // Only a switch to online triggers a reload of the home page; a switch to offline
                // is handled by the Navigated handler redirecting to the offline page.
                if (InternetConnection == true)
                {
                    // navigate
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region MultiLang ExceptionHandling
        private string m_strCultLanguage = "";
        // the language holder
        public string CultLanguage
        {
            get { return m_strCultLanguage; }
            set { m_strCultLanguage = value; }
        }
        // Honest observer for IEventListener
        public virtual void InformCultureChanged()
        {
            try
            {
                // check language change
                bool bChanged = LanguageChange();
                // if change navigate
                if (bChanged)
                {
                    GoHome();
                }
            }
            catch (Exception Ex)
            {
            }
        }
        private void UpdateLanguageURL()
        {
            // which language
            switch (CultLanguage)
            {
                case ("en"):
                        {
                            UpdateURL("en");
                            break;
                        }
                case ("de"):
                        {
                            UpdateURL("de");
                            break;
                        }
                // Any language other than en or de, including the empty start value, falls back to
                // the eu page.
                default:
                    {
                        UpdateURL("eu");
                        break;
                    }
            }
        }
        // Check if aeroLang has changed
        private bool LanguageChange()
        {
            // Actual language
            string strLanguage = CultLanguage;
            // new language
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            // check language change
            if (strLanguage != CultLanguage)
            {
                // modify paths here
                UpdateLanguageURL();
                // navigate
                return true;
            }
            return false;
        }
        // start navigate
        private void StartGoHome()
        {
            // Set language and continue with GoHome
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            // adjust URL translation
            UpdateLanguageURL();
            // go home
            GoHome();
        }
        // URL parts
        private void UpdateURL(string in_strLanguage)
        {
            string strURL = "";
            // which language
            switch (in_strLanguage)
            {
                case ("en"):
                        {
                            strURL = "http://twitter.com/ExampleSimFeed";
                            break;
                        }
                case ("de"):
                        {
                            strURL = "http://twitter.com/ExampleSimFeed";
                            break;
                        }
                default:
                    {
                        strURL = "http://twitter.com/ExampleSimFeed";
                        break;
                    }
            }
            // Resetting the old URL to home as well means a later iframe redirect returns to the
            // new language's home page.
            m_urlHome = new Uri(strURL);
            m_urlOld = new Uri(strURL);
            txtURL.Text = strURL;
        }
        #endregion

        #region Member functions
        private Uri m_urlHome;
        private Uri m_urlOld;
        private Uri m_urlDummy;
        // Constructor
        public OnlineTwitterCtrl()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);

            Init();
        }
        // Load event handler
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // Add Events
            AddWebBrowserEvents();
        }
        // Unload event handler
        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            // Remove Events
            RemoveWebBrowserEvents();
        }
        // Init
        private void Init()
        {
            // set buttons greyed
            btnBack.IsEnabled = false;
            btnForward.IsEnabled = false;
            // dummy
            string strURLDummy = System.IO.Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\offline_news.html";
            m_urlDummy = new Uri(strURLDummy);
            // check language and navigate
            MultiLanguageProvider.Instance.AddListener(this);
            // Set InternetConnection observer
            InternetConnectionProvider.Instance.AddListener(this);
            // Waiting a bit for registry setup to finish,
            // so the browser properties can take effect.
            // If not set, the browser shows the content without freezing parts. :(
            Thread.Sleep(10);
            // Call build in event
            StartGoHome();
        }
        private void webBrowser_StatusTextChanged(object sender, EventArgs e)
        {
            txtSta.Text = m_webBrowser.StatusText;
        }
        // Implement Interfaces
        public void Browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            // Keep URL or not
            if (CheckIframeURL(m_webBrowser.Url) == false)
            {
                // The current page is remembered as the return point only when it is neither an
                // iframe page nor the offline page.
                m_urlOld = m_webBrowser.Url;
            }
            // Cancels the window
            Cancel = true;
            // Overrides the navigation
            m_webBrowser.Navigate(bstrUrl);
        }
        private bool CheckIframeURL(Uri url)
        {
            bool bRetVal = false;
            // to string
            string str = url.ToString();
            // A URL counts as an iframe page if its text contains "iframe" anywhere, which also
            // matches such text in a query string.
            if ((str.Contains("iframe")) || (url == m_urlDummy))
            {
                bRetVal = true;
            }
            return bRetVal;
        }
        // Navigated event of the hosted browser
        private void webBrowser_Navigated(object sender, EventArgs e)
        {
            if (m_webBrowser.Url == null)
            {
                txtURL.Text = "...";
            }
            else
            {
                if (InternetConnection == true)
                {
                    // When online, landing on an iframe or offline page sends the browser back to
                    // the last remembered page.
                    if (CheckIframeURL(m_webBrowser.Url) == true)
                    {
                        m_webBrowser.Navigate(m_urlOld);
                    }
                }
                else
                {
                    // When offline, every page except the offline page is replaced by it; checking
                    // first avoids an endless reload loop.
                    if (m_webBrowser.Url != m_urlDummy)
                    {
                        m_webBrowser.Navigate(m_urlDummy);
                    }
                }
                // Shows the URL read at this point, which may still be the old one while the
                // redirect above is pending.
                txtURL.Text = m_webBrowser.Url.ToString();
            }
            UpdateNaviBtns();
        }
        // Navigate to home address
        private void GoHome()
        {
            try
            {
                // Skips navigation when already on home, so repeated language or connection events
                // do not reload the page.
                if (m_webBrowser.Url != m_urlHome)
                {
                    m_webBrowser.Navigate(m_urlHome);
                }
            }
            catch (UriFormatException Ex)
            {
            }
        }
        // Back button handler
        private void GoBack()
        {
            if (m_webBrowser.CanGoBack == true)
                m_webBrowser.GoBack();
        }
        // Forward button handler
        private void GoForward()
        {
            if (m_webBrowser.CanGoForward == true)
                m_webBrowser.GoForward();
        }
        /// <summary>
        /// Called after each navigation, since the browser's history state only changes then.
        /// </summary>
        public void UpdateNaviBtns()
        {
            // Update relating controls
            if (m_webBrowser.CanGoBack == true)
            {
                btnBack.IsEnabled = true;
            }
            else
            {
                btnBack.IsEnabled = false;
            }
            if (m_webBrowser.CanGoForward == true)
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
        #endregion
    }
}
