using quateNo;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Web;

namespace garneRix.DataModel
{
    public class ShopHome : ShopElement,
                            InternetConnectionEventListener
    {
        public DelChangeNewsCategory changeNewsCategoryTR;
        public DelChangeNewsCategory changeNewsCategoryS4;

        private ENewsCategory m_nNewsCategory;

        private string m_strTime = "";

        public string Time
        {
            get { return m_strTime; }
            set { m_strTime = value; }
        }

        public ENewsCategory NewsCategoryNumber
        {
            get { return m_nNewsCategory; }
            set
            {
                m_nNewsCategory = value;
                OnPropertyChanged("NewsCategoryNumber");
                OnPropertyChanged("NewsFSVisible");
                OnPropertyChanged("NewsFSFontSize");
                OnPropertyChanged("NewsTRVisible");
                OnPropertyChanged("NewsTRFontSize");
                OnPropertyChanged("NewsS4Visible");
                OnPropertyChanged("NewsS4FontSize");
            }
        }


        public string NewsFSVisible
        {
            get
            {
                if (m_nNewsCategory == ENewsCategory.AS_NEWS_FLIGHT_SIM)
                {
                    return "Visible";
                }
                else
                    return "Collapsed";

            }
        }
        public string NewsTRVisible
        {
            get
            {
                if (m_nNewsCategory == ENewsCategory.AS_NEWS_TR)
                {
                    if (changeNewsCategoryTR != null) 
                    { 
                        changeNewsCategoryTR(); 
                    }
                    return "Visible";

                }
                else
                    return "Collapsed";

            }
        }
        public string NewsS4Visible
        {
            get
            {
                if (m_nNewsCategory == ENewsCategory.AS_NEWS_S4)
                {
                    if(changeNewsCategoryS4 != null)
                    { 
                        changeNewsCategoryS4(); 
                    }
                    return "Visible";

                }
                else
                    return "Collapsed";

            }
        }
        public int NewsFSFontSize
        {
            get
            {
                if (m_nNewsCategory == ENewsCategory.AS_NEWS_FLIGHT_SIM)
                {
                    return 13;
                }
                else
                    return 12;

            }
        }
        public int NewsTRFontSize
        {
            get
            {
                if (m_nNewsCategory == ENewsCategory.AS_NEWS_TR)
                {
                    return 13;
                }
                else
                    return 12;

            }
        }
        public int NewsS4FontSize
        {
            get
            {
                if (m_nNewsCategory == ENewsCategory.AS_NEWS_S4)
                {
                    return 13;
                }
                else
                    return 12;

            }
        }
        public string AssemblyVersion
        {
            get
            {
                Version ver = Assembly.GetExecutingAssembly().GetName().Version;
                return ver.ToString();
            }
        }

        private bool m_bInternetConnection;
        public bool InternetConnection
        {
            get
            {
                return m_bInternetConnection;
            }
            set
            {
                m_bInternetConnection = value;
                OnPropertyChanged("InternetConnection");
                OnPropertyChanged("InternetConnectionItemPath");
                OnPropertyChanged("InternetConnectionInfoText");
            }
        }

        private bool m_bInternetConnectionTelrebex3;
        public bool InternetConnectionTelrebex3
        {
            get
            {
                m_bInternetConnectionTelrebex3 = InternetConnectionProvider.Instance.CheckPingTelrebex3();

                return m_bInternetConnectionTelrebex3;
            }
        }
        public string InternetConnectionItemPath
        {
            get
            {
                string strCurrentPath = Directory.GetCurrentDirectory() + @"\Images\DataButtons\";
                string strError = strCurrentPath + @"InfoError.jpg";
                if (m_bInternetConnection)
                {
                    strError = strCurrentPath + @"InfoOK.jpg";
                }
                return strError;
            }
        }
        public string InternetConnectionInfoText
        {
            get
            {
                string strInfoText = @"Internetverbindung fehlerhaft";
                if (m_bInternetConnection)
                {
                    strInfoText = @"Internetverbindung aktiv";
                }
                return strInfoText;
            }
        }


        public ShopHome(string productName)
            : this(productName, null)
        {
        }

        public ShopHome(string productName, ShopElement shopElement)
            : base(productName, shopElement)
        {
            ElementType = "Home";
            string strTime = "";
            DateTime dt = DateTime.Now;
            strTime = dt.ToString();
            int nLength = strTime.Length;
            if(nLength > 0)
            {
                char cLastChar = strTime[nLength - 1];
                strTime = strTime.Replace(' ', cLastChar);
                strTime = strTime.Replace(':', cLastChar);
                strTime = strTime.Replace('.', cLastChar);
                Time = strTime;
            }
 
            InternetConnectionProvider.Instance.AddListener(this);
        }

        public virtual void InternetConnectionChanged()
        {
            try
            {
                if (InternetConnection != InternetConnectionProvider.Instance.InternetConnection)
                {
                    InternetConnection = InternetConnectionProvider.Instance.InternetConnection;
                }
            }
            catch (Exception)
            {

            }
        }

    }
}
