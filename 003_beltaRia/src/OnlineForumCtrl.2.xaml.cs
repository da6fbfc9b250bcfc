using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using beltaRia;
using garneRix;

using quateNo;

namespace beltaRia
{
    public partial class OnlineForumCtrl : UserControl, aeroLang.IEventListener, InternetConnectionEventListener
    {
        Uri m_urlHome;
        Uri m_urlOld;
        Uri m_urlDummy;
        public OnlineForumCtrl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);

            Init();
        }
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            this.AddWebBrowserEvents();
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            this.RemoveWebBrowserEvents();
        }
 
        private void Init()
        {
            btnBack.IsEnabled = false;
            btnForward.IsEnabled = false;

            string strAppPath = System.IO.Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\offline_news.html";
            m_urlDummy = new Uri(strAppPath);
            // Culture Change Event
            aeroLang.MultiLanguageProvider.Instance.AddListener((aeroLang.IEventListener)this);
            // Internet Connection Change Event
            quateNo.InternetConnectionProvider.Instance.AddListener((InternetConnectionEventListener)this);

            System.Threading.Thread.Sleep(10);
            StartGoHome();
        }

        #region Event handler
        private void webBrowser_StatusTextChanged(object sender, EventArgs e)
        {
           txtSta.Text = m_webBrowser.StatusText;
        }

        public void Browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            if (!CheckIframeURL(m_webBrowser.Url))
            {
                m_urlOld = m_webBrowser.Url;
            }
            Cancel = true;        // True means Cancel Opening new window.
            m_webBrowser.Navigate(bstrUrl);
        }
        private bool CheckIframeURL(Uri url)
        {
            bool bIsIframe = false;

            string strURL = url.ToString();

            if (strURL.Contains("iframe") || url == m_urlDummy)
            {
                bIsIframe = true;
            }
            return bIsIframe;
        }
        private void webBrowser_Navigated(object sender, EventArgs e)
        {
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
                    {
                        m_webBrowser.Navigate(m_urlDummy);
                    }
                }

                txtURL.Text = m_webBrowser.Url.ToString();
                
            }
            UpdateNaviBtns();
        }
        #endregion

        #region NaviBar methods
        private void GoHome()
        {
            try
            {
                if (m_webBrowser.Url != m_urlHome)
                {
                    this.m_webBrowser.Navigate(m_urlHome);
                }
            }
            catch (UriFormatException ex)
            {
                // Nothing to do!!!
                #if DEBUG
                debug.DebugLog.writeLine(ex.ToString());
                #endif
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
        //--------------------------------------------------------------------------------------------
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
        #endregion

        #region Button Events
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

        #endregion
        #region Test method
        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region InternetConnectionEventListener Members

        private bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;
        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { m_bInternetConnection = value; }
        }

        public virtual void InternetConnectionChanged()
        {
            try
            {
                bool bRet = InternetConnectionChange();
                if (bRet)
                {
                    this.GoHome();
                }
            }
            catch (Exception ex)
            {
                #if DEBUG
                debug.DebugLog.writeLine("Error InternetConnectionChanged changed  " + ex.ToString());
                #endif
            }
        }
        #endregion
        private bool InternetConnectionChange()
        {
            if (InternetConnection != quateNo.InternetConnectionProvider.Instance.InternetConnection)
            {
                InternetConnection = quateNo.InternetConnectionProvider.Instance.InternetConnection;
                if (InternetConnection)
                {
                    return true;
                }
            }
            return false;
        }
        #region aeroLang.IEventListener Members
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
                bool bRet = LanguageChange();

                if (bRet)
                {
                    this.GoHome();
                }
            }
            catch (Exception ex)
            {
                #if DEBUG
                debug.DebugLog.writeLine("Error InformCultureChanged culture: " + ex.ToString());
                #endif
            }
        }
        #endregion
        private void UpdateLanguageURL()
        {
            string strLanguage = CultLanguage;
            switch (strLanguage)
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
        private bool LanguageChange()
        {

            string curCultLanguage = CultLanguage;
            CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            if (curCultLanguage != CultLanguage)
            {
                UpdateLanguageURL();
                return true;
            }
            return false;
        }


        private void StartGoHome()
        {
            CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
            GoHome();
        }

        private void UpdateURL(string in_strLanguage)
        {
            string strIntHomeURL = "";
            switch (in_strLanguage)
            {
                case "en":
                    strIntHomeURL = "http://www.forum.example/";
                    break;
                case "de":
                    strIntHomeURL = "http://www.forum.example/";
                    break;
                default:
                    strIntHomeURL = "http://www.forum.example/";
                    break;
            }
            m_urlHome = new Uri(strIntHomeURL);
            m_urlOld = new Uri(strIntHomeURL);
        }
    }
}
