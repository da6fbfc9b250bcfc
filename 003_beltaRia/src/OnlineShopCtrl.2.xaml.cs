using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using aeroLang;
using quateNo;

namespace beltaRia
{
    /// <summary>
    /// A WinForms WebBrowser that swallows script errors and takes keyboard focus after each loaded
    /// document.
    /// </summary>
    public class MWebBrowser : System.Windows.Forms.WebBrowser
    {
        public string m_strOldUrl;

        public MWebBrowser()
            :base()
        {
            this.Name = "MWebBrowser";

            SuppressScriptErrorsOnly();
        }

        private void SuppressScriptErrorsOnly()
        {
            ScriptErrorsSuppressed = true;
            DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(browser_DocumentCompleted);
        }

        void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            //Wichtig, dass der Fokus an WebBrowserControl geht fuer das Senden von Tastencodes
            this.BringToFront();
            this.Focus();

            // Suppress script errors also for child frames etc.
            // this doesn't catch scripts that are run later by external events, e.g. timers.
            ((System.Windows.Forms.WebBrowser)sender).Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);
        }

        void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // Ignore the error and suppress the error dialog box. 
            e.Handled = true;
        }
    }

    public partial class OnlineShopCtrl : System.Windows.Controls.UserControl, IEventListener, InternetConnectionEventListener
    {
        private System.Uri m_urlHome;
        private System.Uri m_urlOld;
        private System.Uri m_urlDummy;

        /// <summary>
        /// Field initializers run before the constructor, so the state starts from the shop model,
        /// not from the provider.
        /// </summary>
        private bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;
        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }
        /// <summary>
        /// Provider callback. Errors are swallowed so a failing navigation does not propagate into
        /// the provider.
        /// </summary>
        public virtual void InternetConnectionChanged()
        {
            try
            {
                bool hasChange = InternetConnectionChange();
                if (hasChange == true)
                {
                    GoHome();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stores the provider's state on every change but reports true only when going online.
        /// Going offline causes no navigation here; webBrowser_Navigated switches to the offline
        /// page on the next navigation.
        /// </summary>
        private Boolean InternetConnectionChange()
        {
            //nur Aenderungen beachten
            if (InternetConnection != InternetConnectionProvider.Instance.InternetConnection)
            {
                InternetConnection = InternetConnectionProvider.Instance.InternetConnection;

                if (InternetConnection == true)
                {
                    return true;
                }
                //kein internet nichts tun
            }
            return false;
        }

        private string m_strCultLanguage = "";
        public string CultLanguage
        {
            get { return m_strCultLanguage; }
            set { m_strCultLanguage = value; }
        }
        public virtual void InformCultureChanged()
        {
            try
            {
                bool hasChange = LanguageChange();
                if (hasChange == true)
                {
                    GoHome();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only en and de have a case of their own. Any other language passes "eu", which
        /// UpdateURL's default maps to the English page, e.g. "fr" -&gt; "eu" -&gt; English shop.
        /// </summary>
        private void UpdateLanguageURL()
        {
            switch (CultLanguage)
            {
                case "en":
                    {
                        UpdateURL("en");
                    }
                    break;
                case "de":
                    {
                        UpdateURL("de");
                    }
                    break;
                default:
                    {
                        UpdateURL("eu");
                    }
                    break;
            }
        }

        /// <summary>
        /// Repeated notifications for the same language cause no reload.
        /// </summary>
        private Boolean LanguageChange()
        {
            string strOldCult = CultLanguage;
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            if (strOldCult != CultLanguage)
            {
                UpdateLanguageURL();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always rebuilds the URLs and navigates, without comparing with the stored language.
        /// </summary>
        private void StartGoHome()
        {
            CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();

            UpdateLanguageURL();

            GoHome();
        }


        private void UpdateURL(string in_strLanguage)
        {
            string strUrl = "";
            switch (in_strLanguage)
            {
                case "en":
                    {
                        strUrl = "http://en.shop.example/eshop.php?action=home&s_design=DEFAULT&shopfilter_category=Flight+Simulation&s_language=english";
                    }
                    break;
                case "de":
                    {
                        strUrl = "http://www.shop.example/eshop.php?action=home&s_design=DEFAULT&shopfilter_category=Flight+Simulation&s_language=german";
                    }
                    break;
                default:
                    {
                        strUrl = "http://en.shop.example/eshop.php?action=home&s_design=DEFAULT&shopfilter_category=Flight+Simulation&s_language=english";
                    }
                    break;
            }
            // m_urlOld is reset together with m_urlHome, so leaving an iframe or the offline page
            // after a language change lands on the new home page.
            m_urlHome = new Uri(strUrl);
            m_urlOld = new Uri(strUrl);
        }

        public OnlineShopCtrl()
        {
            // Must come before Init, which uses the buttons and navigates m_webBrowser.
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

        private void Init()
        {
            btnBack.IsEnabled = false;
            btnForward.IsEnabled = false;


            // An absolute path gives a file: URI. The path is relative to the current working
            // directory.
            string strCurDir = System.IO.Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\offline_news.html";
            m_urlDummy = new Uri(strCurDir);

            MultiLanguageProvider.Instance.AddListener(this);
            InternetConnectionProvider.Instance.AddListener(this);

            StartGoHome();
        }

        private void webBrowser_StatusTextChanged(object sender, EventArgs e)
        {
            txtSta.Text = m_webBrowser.StatusText;
        }

        /// <summary>
        /// Pop-up windows are cancelled and the target opens in this control instead. The current
        /// page becomes the return point unless it is an iframe or the offline page.
        /// </summary>
        public void Browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            if (CheckIframeURL(m_webBrowser.Url) == false)
            {
                m_urlOld = m_webBrowser.Url;
            }

            Cancel = true;
            m_webBrowser.Navigate(bstrUrl);
        }

        /// <summary>
        /// Any URL containing "iframe" anywhere, e.g. in the query, counts, as does the offline
        /// page.
        /// </summary>
        private bool CheckIframeURL(Uri url)
        {
            bool isIframe = false;
            string tmpURL = url.ToString();
            if (tmpURL.Contains("iframe") || url == m_urlDummy)
            {
                isIframe = true;
            }

            return isIframe;
        }

        private void webBrowser_Navigated(object sender, EventArgs e)
        {
            if (m_webBrowser.Url == null)
            {
                txtURL.Text = "...";

                UpdateNaviBtns();
                return;
            }

            // Each Navigate here raises Navigated again. The chain stops because m_urlOld is only
            // set to non-iframe pages and the offline page compares equal to m_urlDummy.
            if (InternetConnection == true)
            {
                if (CheckIframeURL(m_webBrowser.Url) == true)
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

        private void GoHome()
        {
            try
            {
                // Uri's == compares values, so an already shown home page is not reloaded.
                if (m_webBrowser.Url != m_urlHome)
                {
                    m_webBrowser.Navigate(m_urlHome);                 
                }
            }
            catch (UriFormatException)
            {
            }  
        }

        private void GoBack()
        {
            if (m_webBrowser.CanGoBack == true)
            {
                m_webBrowser.GoBack();
            }
        }

        private void GoForward()
        {
            if (m_webBrowser.CanGoForward == true)
            {
                m_webBrowser.GoForward();
            }
        }

        /// <summary>
        /// Called after every navigation so the buttons follow the browser history.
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

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            GoBack();

            // Marking the routed Click handled keeps it from bubbling to parent elements.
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
    }
}
