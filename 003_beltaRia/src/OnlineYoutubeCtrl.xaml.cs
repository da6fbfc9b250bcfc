/*
 * Embedded web-browser panel with back, forward, refresh, stop and home buttons. It listens for
 * language changes and for changes in internet connectivity. A new language rebuilds the home URL
 * and navigates home, and so does the connection coming back. While offline, every navigation is
 * sent to a local offline page. While online, landing on an iframe URL or on the offline page
 * sends the browser back to the last remembered page, m_urlOld. Listeners are registered in the
 * constructor, and the browser events are attached on Loaded and removed on Unloaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using aeroLang;
using quateNo;

namespace beltaRia
{
	/// <summary>
	/// Interaction logic for OnlineYoutubeCtrl.xaml
	/// </summary>
	public partial class OnlineYoutubeCtrl : UserControl, IEventListener, InternetConnectionEventListener
	{
		#region private Members
		private Uri m_urlHome;
		/// <summary>
		/// Page to return to after an iframe or offline-page redirect; reset to the home URL
		/// whenever UpdateURL runs.
		/// </summary>
		private Uri m_urlOld;
		private Uri m_urlDummy;
		/// <summary>
		/// The starting state comes from the app model, so only a later difference from the
		/// provider counts as a change.
		/// </summary>
		private bool m_bInternetConnection = App.ShopModel.HomeElement.InternetConnection;
		private string m_strCultLanguage = "";
		#endregion private Members

		#region public Attributs
		public bool InternetConnection
		{
			get { return m_bInternetConnection; }
			set { m_bInternetConnection = value; }
		}

		public virtual void InternetConnectionChanged()
		{
			try
			{
				bool bInfo = InternetConnectionChange();
				if (bInfo)
				{
					GoHome();
				}
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Returns true only for an offline-to-online change. Going offline updates the flag but
		/// returns false; the next Navigated event then redirects to the offline page.
		/// </summary>
		private bool InternetConnectionChange()
		{
			if (InternetConnection != InternetConnectionProvider.Instance.InternetConnection)
			{
				InternetConnection = InternetConnectionProvider.Instance.InternetConnection;
				if (InternetConnection == true)
				{
					return true;
				}
			}
			return false;
		}

		public string CultLanguage
		{
			get { return m_strCultLanguage; }
			set { m_strCultLanguage = value; }
		}

		public virtual void InformCultureChanged()
		{
			try
			{
				bool bInfo = LanguageChange();
				if (bInfo)
				{
					GoHome();
				}
			}
			catch (Exception)
			{

			}
		}

		private void UpdateLanguageURL()
		{
			// "en" and "de" map to themselves; any other name, including the empty initial value,
			// uses "eu".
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

		private bool LanguageChange()
		{
			string strOldLanguage = CultLanguage;
			CultLanguage = MultiLanguageProvider.Instance.GetCurLangName();
			// Returns true only on a real change, e.g. "de" to "fr", which rebuilds the URL for
			// "eu".
			if (strOldLanguage != CultLanguage)
			{
				UpdateLanguageURL();
				return true;
			}
			return false;
		}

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
					strUrl = "http://www.youtube.com/ExampleChannel";
					break;

				case "de":
					strUrl = "http://www.youtube.com/ExampleChannel";
					break;

				default:
					strUrl = "http://www.youtube.com/ExampleChannel";
					break;
			}
			// Home and old URL are set to the same value, so a later iframe redirect leads back
			// home.
			m_urlHome = new Uri(strUrl);
			m_urlOld = new Uri(strUrl);
			txtURL.Text = strUrl;
		}
		
		#endregion public Attributs
		
		#region Public Functions

		public OnlineYoutubeCtrl()
		{
			InitializeComponent();

			this.Loaded += new RoutedEventHandler(this_Loaded);
			this.Unloaded += new RoutedEventHandler(this_Unloaded);

			Init();
		}


		#endregion Public Functions

		#region Browser Helper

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
			// disable back and forward
			btnBack.IsEnabled = false;
			btnForward.IsEnabled = false;

			// build URLDummy
			string url = System.IO.Directory.GetCurrentDirectory() + @"\aeroCom\res\htdocs\offline_news.html";
			m_urlDummy = new Uri(url);

			aeroLang.MultiLanguageProvider.Instance.AddListener(this);
			InternetConnectionProvider.Instance.AddListener(this);

			System.Threading.Thread.Sleep(10);
			// StartGoHome sets the language and m_urlHome before navigating, so GoHome never sees
			// an unset home URL.
			this.StartGoHome();
		}

		private void webBrowser_StatusTextChanged(object sender, EventArgs e)
		{
			txtSta.Text = m_webBrowser.StatusText; 
		}

		public void Browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
		{
			// The current page is remembered unless it is an iframe or the offline page, so
			// Navigated has a real page to return to.
			if (CheckIframeURL(m_webBrowser.Url) == false)
			{
				m_urlOld = m_webBrowser.Url;
			}

			// Cancelling the request stops a separate window from opening; the target loads in
			// this browser instead.
			Cancel = true;
			m_webBrowser.Navigate(bstrUrl);
		}

		private bool CheckIframeURL(Uri url)
		{
			bool bInfo = false;
			string sTest = url.ToString();
			// Plain substring test on the full URL text, matching "iframe" anywhere and
			// case-sensitively.
			if ((sTest.Contains("iframe") == true) || (url == m_urlDummy))
			{
				bInfo = true;
			}
			return bInfo;
		}

		void webBrowser_Navigated(object sender, EventArgs e)
		{
			if ((m_webBrowser.Url == null))
			{
				txtURL.Text = "...";
			}
			else
			{
				if (this.InternetConnection == true)
				{
					if (CheckIframeURL(m_webBrowser.Url) == true)
					{
						// This navigation raises Navigated again, this time with the remembered
						// page.
						m_webBrowser.Navigate(m_urlOld);
					}
				}
				else
				{
					// The comparison keeps the offline page's own Navigated event from navigating
					// again in a loop.
					if (m_webBrowser.Url != m_urlDummy)
					{
						m_webBrowser.Navigate(m_urlDummy);
					}
				}

				txtURL.Text = m_webBrowser.Url.ToString();
			}

			UpdateNaviBtns();
		}

		private void GoHome()
		{
			try
			{
				// Navigation is skipped when the browser is already on the home URL.
				if (m_webBrowser.Url != m_urlHome)
				{
					m_webBrowser.Navigate(m_urlHome);
				}
			}
			catch (System.UriFormatException)
			{
			}
		}

		void GoBack()
		{
			if (m_webBrowser.CanGoBack == true)
			{
				m_webBrowser.GoBack();
			}
		}

		void GoForward()
		{
			if (m_webBrowser.CanGoForward == true)
			{
				m_webBrowser.GoForward();
			}
		}

		public void UpdateNaviBtns()
		{
			// Button states mirror the browser history and are refreshed after every navigation.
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

		#endregion Browser Helper

		#region events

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
		#endregion events

        /// <summary>
        /// Attached on Loaded and removed on Unloaded, so a reload does not subscribe twice.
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
