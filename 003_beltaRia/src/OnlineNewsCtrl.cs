using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;
using System.Windows.Interop;
using garneRix.DataModel;
using quateNo;
using System.Windows.Forms;
using System.Security.Permissions;
using NSHDocVw;

using aeroLang;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for OnlineNewsCtrl.xaml
    /// </summary>
    public partial class OnlineNewsCtrl : System.Windows.Controls.UserControl, aeroLang.IEventListener, InternetConnectionEventListener
    {
        protected Uri m_urlHome;
        protected Uri m_urlOld;
        protected Uri m_urlDummy;
        protected string m_strUrlHome;
        protected string m_strUrlOld;
        protected string m_strUrlDummy;

        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }

        /// <summary>
        /// Exceptions are swallowed so a failing navigation cannot escape back into the connection
        /// provider that raised the event.
        /// </summary>
        public virtual void InternetConnectionChanged()
        {
            try
            {
                bool bHome = this.InternetConnectionChange();
                if (bHome)
                {
                    this.GoHome();
                }
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Initialised from the shop model's flag at construction; InternetConnectionChange later
        /// syncs it with the provider and only reports a rise from offline to online.
        /// </summary>
        protected bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;

        /// <summary>
        /// Returns true only when the provider's state differs from the cached one and the new
        /// state is online. A drop to offline updates the cache but returns false, so no navigation
        /// starts here; webBrowser_Navigated redirects to the offline page on the next navigation
        /// instead.
        /// </summary>
        private bool InternetConnectionChange()
        {
            if (this.InternetConnection != InternetConnectionProvider.Instance.InternetConnection)
            {
                this.InternetConnection = InternetConnectionProvider.Instance.InternetConnection;

                if (this.InternetConnection == true)
                {
                    return true;
                }
            }

            return false;
        }


        private string m_strCultLanguage = "";

        public string CultLanguage
        {
            get { return m_strCultLanguage; }
            set { m_strCultLanguage = value; }
        }

        /// <summary>
        /// Navigates home only when the language name actually changed, so repeated notifications
        /// for the same language do nothing.
        /// </summary>
        public virtual void InformCultureChanged()
        {
            try
            {
                bool bHome = this.LanguageChange();
                if (bHome)
                {
                    this.GoHome();
                }
            }
            catch (System.Exception)
            { }
        }




        /// <summary>
        /// "en" and any unknown language both map to the "eu" page; only "de" gets its own page.
        /// </summary>
        protected void UpdateLanguageURL()
        {
            switch (this.CultLanguage)
            {
                case "en":
                    this.UpdateURL("eu");
                    break;
                case "de":
                    this.UpdateURL("de");
                    break;
                default:
                    this.UpdateURL("eu");
                    break;
            }
        }



        /// <summary>
        /// The new name is stored before comparing, so the URLs are rebuilt once per real change
        /// and the caller is told whether to navigate.
        /// </summary>
        private bool LanguageChange()
        {
            string strOldLanguage = this.CultLanguage;
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            if (strOldLanguage != this.CultLanguage)
            {
                this.UpdateLanguageURL();
                return true;
            }

            return false;
        }




        /// <summary>
        /// Init runs after InitializeComponent because StartGoHome in subclasses navigates
        /// m_webBrowser, which must already exist.
        /// </summary>
        public OnlineNewsCtrl()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);


            this.Init();
        }

        /// <summary>
        /// Browser handlers are attached on Loaded and removed on Unloaded, so they are only active
        /// while the control is in the visual tree and are re-attached if it is loaded again.
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            this.AddWebBrowserEvents();
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            this.RemoveWebBrowserEvents();
        }

        /// <summary>
        /// The offline page path is relative to the current working directory, not the executable,
        /// so starting from another directory points it elsewhere.
        /// </summary>
        protected void Init()
        {
            InternetConnectionProvider.Instance.AddListener(this);

            // Create URLs
            m_strUrlDummy = System.IO.Directory.GetCurrentDirectory() + @"\aeroCom\res\htdocs\offline_news.html";
            m_urlDummy = new Uri(m_strUrlDummy);

            // The language listener is registered before StartGoHome so a culture change during
            // startup is not missed.
            aeroLang.MultiLanguageProvider.Instance.AddListener(this);
            this.StartGoHome();
        }


        public void m_webBrowser_Navigating(System.Object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            // While online, only the home, old and offline pages may load; any link leading
            // elsewhere is cancelled. While offline every navigation is allowed to begin and is
            // then redirected after it completes.
            if (this.InternetConnection == true)
            {
                string strUrl = e.Url.ToString();
                // Wir sind nur auf der Homepage
                if (strUrl == m_strUrlHome || strUrl == m_strUrlHome || strUrl == m_strUrlDummy)
                {
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The base version only builds the URLs and does not navigate; subclasses decide whether
        /// to show the page at startup.
        /// </summary>
        protected virtual void StartGoHome()
        {
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            this.UpdateLanguageURL();
        }

        protected virtual void UpdateURL(string in_strLanguage)
        {
            // Create URLs
            m_strUrlHome = "http://www.newsportal.example/list_news.php?cat=fs&lang="+in_strLanguage;
            m_urlHome = new Uri(m_strUrlHome);

            // Old
            m_strUrlOld = m_strUrlHome;
            m_urlOld  = new Uri(m_strUrlOld);
        }

        /// <summary>
        /// When offline, any page that finishes loading is replaced by the offline page; the
        /// inequality check stops it from reloading itself endlessly.
        /// </summary>
        void webBrowser_Navigated(System.Object sender, System.EventArgs e)
        {
            if (m_webBrowser.Url != null)
            {
                if (this.InternetConnection == false)
                {
                    if (m_webBrowser.Url != m_urlDummy)
                    {
                        m_webBrowser.Navigate(m_urlDummy);
                    }
                }
            }
        }

        void webBrowser_StatusTextChanged(System.Object sender, System.EventArgs e)
        {
            
        }



        // Function to catch the NewWindow Event
        public void Browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, String bstrUrlContext, String bstrUrl)
        {
            Cancel = true;
            m_webBrowser.Navigate(bstrUrl);
        }

        /// <summary>
        /// The URL comparison avoids reloading a page that is already shown. A malformed URL is
        /// swallowed and leaves the current page in place.
        /// </summary>
        protected void GoHome()
        {
            try
            {
                if (this.InternetConnection == false)
                {
                    if (m_webBrowser.Url != m_urlDummy)
                    {
                        m_webBrowser.Navigate(m_urlDummy);
                    }
                }
                else
                {
                    if (m_webBrowser.Url != m_urlHome)
                    {
                        m_webBrowser.Navigate(m_urlHome);
                    }
                }
            }
            catch (UriFormatException)
            { }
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
                
    }


    /// <summary>
    /// Navigates home right after building the URLs at startup, unlike the TR and S4 variants.
    /// </summary>
    public class FSOnlineNewsCtrl : OnlineNewsCtrl
    {
        protected override void StartGoHome()
        {
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            this.UpdateLanguageURL();

            this.GoHome();
        }

        protected override void UpdateURL(string in_strLanguage)
        {
            // Create URLs
            m_strUrlHome = "http://www.newsportal.example/list_news.php?cat=fs&lang=" + in_strLanguage;
            m_urlHome = new Uri(m_strUrlHome);

            // Old
            m_strUrlOld = m_strUrlHome;
            m_urlOld = new Uri(m_strUrlOld);
        }

    }


    public class TROnlineNewsCtrl : OnlineNewsCtrl
    {
        private bool m_bSt = false;

        protected override void StartGoHome()
        {
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            this.UpdateLanguageURL();
        }

        /// <summary>
        /// Besides building the URLs, hands ChangeNewsCategoryTR to the shop model so it can
        /// trigger the first navigation later; skipped while App.ShopModel is null.
        /// </summary>
        protected override void UpdateURL(string in_strLanguage)
        {
            // Create URLs
            m_strUrlHome = "http://www.newsportal.example/list_news.php?cat=tr&lang=" + in_strLanguage;
            m_urlHome = new Uri(m_strUrlHome);

            // Old
            m_strUrlOld = m_strUrlHome;
            m_urlOld = new Uri(m_strUrlOld);

            if (App.ShopModel != null)
            {
                App.ShopModel.HomeElement.changeNewsCategoryTR = ChangeNewsCategoryTR;
            }
        }

        /// <summary>
        /// Only the first call navigates home; m_bSt blocks every later call for the lifetime of
        /// this control.
        /// </summary>
        public void ChangeNewsCategoryTR()
        {
            if (m_bSt == false)
            {
                this.GoHome();
                m_bSt = true;
            }
        }
    }

    public class S4OnlineNewsCtrl : OnlineNewsCtrl
    {
        private bool m_bSt = false;

        protected override void StartGoHome()
        {
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            this.UpdateLanguageURL();
        }

        /// <summary>
        /// Same pattern as the TR control, using the "simulation" category and the S4 callback.
        /// </summary>
        protected override void UpdateURL(string in_strLanguage)
        {
            // Create URLs
            m_strUrlHome = "http://www.newsportal.example/list_news.php?cat=simulation&lang=" + in_strLanguage;
            m_urlHome = new Uri(m_strUrlHome);

            // Old
            m_strUrlOld = m_strUrlHome;
            m_urlOld = new Uri(m_strUrlOld);

            if (App.ShopModel != null)
            {
                App.ShopModel.HomeElement.changeNewsCategoryS4 = ChangeNewsCategoryS4;
            }
        }

        /// <summary>
        /// Only the first call navigates home; later calls do nothing.
        /// </summary>
        public void ChangeNewsCategoryS4()
        {
            if (m_bSt == false)
            {
                this.GoHome();
                m_bSt = true;
            }
        }
    }

}
