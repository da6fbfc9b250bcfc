using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace garneRix.DataModel
{
	public class ShopProduct : ShopElement
    {
        private ShopUser m_shopUser = new ShopUser();

        private string m_strProductPath = "";

        private string m_strArticleNumber = "";
        private string m_strHerstellerName = "";

        private string m_strKeyLocalProd = "";
        private string m_strKeyRegActProd = "";
        private string m_strKeyNewActProd = "";

        private string m_strKeyBlobLocalProd = "";
        private string m_strKeyBlobActProd = "";

        private string m_strFSPath = "";
        private PR_FS_TYPE m_fsType;
        private string m_strVersion = "";
        private string m_strNewVersion = "";
        private bool m_bFindNewVersion = false;
        private string m_strNewDataStateIconPath;

        private int m_nActivationCount = -1;
        private string m_strRelease = "";
        private string m_strUserRegData = "";
        private string m_strSerialNumber = "";
        private string m_strSubCategory = "";

        private string m_strNewDataState = "";
        private string m_strNewDataStateLong = "";
        
        private bool m_bActivationKeyEnabled = false;

        private string m_strProtectState = "";
        private PR_ACT_STATES m_prStatus;
        private string m_strActDateProd = "";

        private string m_strAESTrafficFile = "";

        private string[] m_strPDFFiles;
        private string[] m_strEXEFiles;

        public	static	string[] sProtectStates = {"PR_UNDEFINED","PR_UNPROT","PR_NOT_ACTIVATED", "PR_REQUIRES_REACTIVATION", "PR_OK","PR_ERROR" };
		public static	string[] sForegroundCols = {"BlueViolet","Orange","DarkOrange","BlueViolet","Green","DarkOrange" };
        
        private string m_strProtectStateIconPath = "";

        private string m_strUninstallFile = "";
        private bool m_bUninstallBtnEnabled = false;

        public ShopUser User
        {
            get
            {
                return m_shopUser;
            }
        }

        public void Init()
        {
            m_shopUser.Init();
        }

        public PR_FS_TYPE FSType
        {
            get
            {
                return m_fsType;
            }

            set
            {
                m_fsType = value;
            }
        }

        /// <summary>
        ///   Initialisiert abhängig vom Productnamen den Filing-System-Typ
        /// </summary>
        /// <param name="in_strFSType"></param>
        private void InitFSType(string in_strFSType)
        {
            if (in_strFSType.IndexOf("FS X") != -1)
            {
                FSType = PR_FS_TYPE.FSXVersion;
            }
            else if (in_strFSType.IndexOf("FS 9") != -1)
            {
                FSType = PR_FS_TYPE.FS9Version;
            }
            else
            {
                FSType = PR_FS_TYPE.UNDEF;
            }
        }

        public string FSPath
        {
            get
            {
                return m_strFSPath;
            }

            set
            {
                m_strFSPath = value;
                InitFSType(value);
            }
        }


        public string Version
        {
            get
            {
                return m_strVersion;
            }

            set
            {
                m_strVersion = value;
            }
        }

        public string OutVersion
        {
            get
            {
                if (m_strVersion != "")
                {
                    return ("Build: " + m_strVersion + "\"I");
                }
                else
                {
                    return "";
                }
            }
        }

        public string NewVersion
        {
            get
            {
                return m_strNewVersion;
            }

            set
            {
                m_strNewVersion = value;
                m_bFindNewVersion = (m_strNewVersion.CompareTo(m_strVersion) > 0);
                if (m_bFindNewVersion)
                {
                    ElementNewInfo = " Neue Version!";
                    ElementNewInfoToolTip = "";
                }
                OnPropertyChanged("OutNewVersion");
                OnPropertyChanged("ElementBorderThickness");
                OnPropertyChanged("ElementNewInfoToolTip");
            }
        }

        public string OutNewVersion
        {
            get
            {
                if (m_strNewVersion != "")
                {
                    return ("Build: " + m_strNewVersion + "\"I");
                }
                else
                {
                    return "";
                }
            }
        }

        public bool IsFindNewVersion
        {
            get
            {
                return m_bFindNewVersion;
            }
        }



        public int ActivationCount
        {
            get
            {
                return m_nActivationCount;
            }

            set
            {
                m_nActivationCount = value;

                OnPropertyChanged("OutActivationCount");
            }
        }

        public string Release
        {
            get
            {
                return m_strRelease;
            }

            set
            {
                m_strRelease = value;
                if (m_strRelease == "" || m_strRelease == null)
                {
                    m_strRelease = "";
                }
            }
        }

        public string UserRegData
        {
            get
            {
                return m_strUserRegData;
            }

            set
            {
                m_strUserRegData = value;
                if (m_strUserRegData == "" || m_strUserRegData == null)
                {
                    m_strUserRegData = "";
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                return m_strSerialNumber;
            }

            set
            {
                string	strSerial	=	value;

                string[] splitParam = strSerial.Split(new char[] { '-' });

                int nArraySize = splitParam.Length;
                if (nArraySize == 4)
                {
                    strSerial = strSerial.ToUpper();
                }

                m_strSerialNumber = strSerial;

                OnPropertyChanged("OutSerialNumber");
                OnPropertyChanged("SerialNumberBV");
            }
        }

        public Visibility SerialNumberBV
        {
            get
            {
                if (SerialNumber == "")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        public string SubCategory
        {
            get
            {
                return m_strSubCategory;
            }

            set
            {
                m_strSubCategory = value;

                OnPropertyChanged("OutSubCategory");
            }
        }

        public string NewDataState
        {
            get
            {
                return m_strNewDataState;
            }

            set
            {
                m_strNewDataState = value;
                if (m_strNewDataState == null)
                {
                    m_strNewDataState = "";
                }

                if(m_strNewDataState != "AERO145")
                    ElementForeground = sForegroundCols[(int)PrStatus];

                OnPropertyChanged("NewDataState");
                OnPropertyChanged("NewDataStateLong");
                OnPropertyChanged("NewDataStateIconPath");
                OnPropertyChanged("IsNewDataStateFail");
            }
        }

        public string NewDataStateLong
        {
            get
            {
                if (m_strNewDataState == "AERO145")
                {
                    m_strNewDataStateLong = aeroLang.MultiLanguageProvider.Instance.GetValue("ProductStates", "PNEW");
                }
                else if (m_strNewDataState == "")
                {
                    m_strNewDataStateLong = aeroLang.MultiLanguageProvider.Instance.GetValue("ProductStates", "PCURRENTLY_ONLINE");
                }
                return m_strNewDataStateLong;
            }

            set
            {
                m_strNewDataStateLong = value;

                OnPropertyChanged("OutNewDataStateLong");
            }
        }

        public string NewDataStateIconPath
        {
            get
            {
                string path = System.IO.Directory.GetCurrentDirectory() + "\\Icons\\";

                if (m_strNewDataState == "AERO145")
                {
                    m_strNewDataStateIconPath = path + "starYellow100-100.png";
                }
                else if (m_strNewDataState == "")
                {
                    m_strNewDataStateIconPath = path + "checkOWNOrange100-100.png";
                }
                return m_strNewDataStateIconPath;
            }
            set
            {
                m_strNewDataStateIconPath = value;

                OnPropertyChanged("BVInfoIcon");
            }
        }

        public bool IsNewDataStateFail
        {
            get
            {
                bool bRet = true;
                if (m_strNewDataState == "")
                {
                    bRet = false;
                }
                return bRet;
            }

            set
            {
                OnPropertyChanged("IsNewDataStateFail");
            }
        }


        public bool IsActivationKeyEnabled
        {
            get
            {
                return m_bActivationKeyEnabled;
            }

            set
            {
                m_bActivationKeyEnabled = value;

                if (m_bActivationKeyEnabled)
                {
                    PrStatus = PR_ACT_STATES.PR_OK;
                }
            }
        }

        public string KeyLocalProd
        {
            get
            {
                return m_strKeyLocalProd;
            }

            set
            {
                m_strKeyLocalProd = value;
                OnPropertyChanged("voutKeyLocalProd");
            }
        }

        public string KeyBlobLocalProd
        {
            get
            {
                return m_strKeyBlobLocalProd;
            }

            set
            {
                m_strKeyBlobLocalProd = value;

                OnPropertyChanged("OutKeyBlobLocalProd");
            }
        }

        public string KeyNewActProd
        {
            get
            {
                return m_strKeyNewActProd;
            }

            set
            {
                m_strKeyNewActProd = value;

                OnPropertyChanged("OutKeyNewActProd");
            }
        }

        public string KeyBlobActProd
        {
            get
            {
                return m_strKeyBlobActProd;
            }

            set
            {
                m_strKeyBlobActProd = value;

                if (value != "" && value != String.Empty && value != null)
                {
                    if (IsActivationKeyEnabled && m_strKeyBlobActProd == m_strKeyRegActProd)
                    {
                        PrStatus = PR_ACT_STATES.PR_OK;
                    }
                    else if (m_strKeyBlobActProd == "AERO145")
                    {
                        PrStatus = PR_ACT_STATES.PR_NOT_ACTIVATED;
                    }
                    else
                    {
                        PrStatus = PR_ACT_STATES.PR_REQUIRES_REACTIVATION;
                    }
                }

                OnPropertyChanged("IsProtectStateFail");
            }
        }


        public string ActDateProd
        {
            get
            {
                return m_strActDateProd;
            }

            set
            {
                m_strActDateProd = value;

            }
        }

        public string KeyRegActProd
        {
            get
            {
                return m_strKeyRegActProd;
            }

            set
            {
                m_strKeyRegActProd = value;

                if (m_strKeyRegActProd == "AERO145")
                {
                    PrStatus = PR_ACT_STATES.PR_NOT_ACTIVATED;
                }
                else if (m_strKeyRegActProd == null || m_strKeyRegActProd == "")
                {
                    PrStatus = PR_ACT_STATES.PR_UNDEFINED;
                }
                else
                {
                    PrStatus = PR_ACT_STATES.PR_REQUIRES_REACTIVATION;
                }

                OnPropertyChanged("IsProtectStateFail");
            }
        }

        public string ProductName
        {
            get
            {
                return elementName;
            }

            set
            {
                elementName = value;
                OnPropertyChanged("ElementName");
            }
        }

        public string HerstellerName
        {
            get
            {
                return m_strHerstellerName;
            }

            set
            {
                m_strHerstellerName = value;

                OnPropertyChanged("HerstellerName");
            }
        }

        public ShopCategory ParentCategory
        {
            get
            {
                return (ShopCategory)this.parentElement;
            }

            set
            {
                this.parentElement = value;
                OnPropertyChanged("ParentElement");
            }
        }


        public string ProductPath
        {
            get
            {
                return m_strProductPath;
            }

            set
            {
                m_strProductPath = value;

                OnPropertyChanged("ProductPath");
            }
        }

        public string ArticleNumber
        {
            get
            {
                return this.m_strArticleNumber;
            }

            set
            {
                m_strArticleNumber = value;

                OnPropertyChanged("OutArticleNumber");
            }
        }

        /// <summary>
        ///   prüft ob der Pfad, über ProductFolder, auf Existenz zu prüfen ist
        ///   und setzt bei erfolgreicher Prüfung den Pfad.
        /// </summary>
        /// <returns>gibt true zurück, wen der Pfad existiert</returns>
        public bool CheckExistProductPath()
        {
            bool bRet = false;
            if (System.IO.Directory.Exists((ProductPath)))
            {
                bRet = true;
            }
            else
            {
                string productPath = FSPath + "\\" + ProductName;
                if (System.IO.Directory.Exists(productPath))
                {
                    ProductPath = productPath;
                    bRet = true;
                }
            }

            return bRet;
        }

        public string AESTrafficFile
        {
            get
            {
                return m_strAESTrafficFile;
            }

            set
            {
                m_strAESTrafficFile = value;

                if (m_strAESTrafficFile != "")
                {
                    IsFindAESTrafficFile = true;
                }

                OnPropertyChanged("AESTrafficFile");

            }

        }


        public void FindAESTrafficFile()
        {
            string secureTrafficFile = "";
            try
            {
                bool bExist = CheckExistProductPath();

                if (bExist)
                {
                    System.IO.DirectoryInfo DirInfo = new System.IO.DirectoryInfo(ProductPath);
                    System.IO.FileInfo[] fileInf = DirInfo.GetFiles("*aes");

                    foreach (System.IO.FileInfo fi in fileInf)
                    {
                        secureTrafficFile = ProductPath + "\\" + fi.Name;
                    }
                }
            }
            catch (System.IO.IOException e)
            {
                Console.WriteLine(e.ToString());
            }
            AESTrafficFile = secureTrafficFile;

        }

        public string[] PDFFiles
        {
            get
            {
                return m_strPDFFiles;
            }
            set
            {
                m_strPDFFiles = value;
                int nArraySize = m_strPDFFiles.Length;
                if (nArraySize > 0)
                {
                    IsFindManualFile = true;
                }
                OnPropertyChanged("PDFFiles");
            }
        }

        public void FindPDFFiles()
        {
            string PDFFiles = "";
            try
            {

                bool bExist = CheckExistProductPath();

                if (bExist)
                {
                    System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(ProductPath);
                    PDFFiles = RecSearchPDFFiles(dirInfo, PDFFiles);
                }

            }
            catch (System.IO.IOException e)
            {
                Console.WriteLine(e.ToString());
            }
            this.PDFFiles = PDFFiles.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string RecSearchPDFFiles(System.IO.DirectoryInfo in_dirInfo, string in_strPDFFiles)
        {
            string sPDFFiles = "";
            System.IO.FileInfo[] fileInf = in_dirInfo.GetFiles("*.pdf");
            foreach (System.IO.FileInfo fi in fileInf)
            {
                sPDFFiles = in_dirInfo.FullName + "\\" + fi.Name + ";";
                in_strPDFFiles += sPDFFiles;
            }

            System.IO.DirectoryInfo[] diArr = in_dirInfo.GetDirectories();

            foreach (var dir in diArr)
            {

                if (dir.Name.Equals("Doc"))
                {
                    in_strPDFFiles = RecSearchPDFFiles(dir, in_strPDFFiles);
                }
            }
            return in_strPDFFiles;
        }

        public string[] EXEFiles
        {
            get
            {
                return m_strEXEFiles;
            }
            set
            {
                m_strEXEFiles = value;
                int nArraySize = m_strEXEFiles.Length;
                OnPropertyChanged("EXEFiles");
            }
        }

        public void FindEXEFiles()
        {
            string EXEFiles = "";
            try
            {

                bool bExist = CheckExistProductPath();

                if (bExist)
                {
                    System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(ProductPath);
                    EXEFiles = SearchEXEFiles(dirInfo);
                }

            }
            catch (System.IO.IOException e)
            {
                Console.WriteLine(e.ToString());
            }
            this.EXEFiles = EXEFiles.Split(new char[] { ';' });
        }

        /// <summary>
        ///	 sucht in dieser Ebene nach exe Dateien </ summary>
        /// <param name = "in_dirInfo" > Verzeichnisinformation </ param >
        /// <returns > </ returns >
        private string SearchEXEFiles(System.IO.DirectoryInfo in_dirInfo)
        {
            string exeFiles = "";
            string fileName = "";

            System.IO.FileInfo[] fileInf = in_dirInfo.GetFiles("*.exe");
            foreach (System.IO.FileInfo fi in fileInf)
            {
                fileName = in_dirInfo.FullName + "\\" + fi.Name;

                // AES-File nicht anhängen
                if (fileName != AESTrafficFile)
                {
                    exeFiles = exeFiles + fileName + ";";
                }
            }

            return exeFiles;
        }

        public override void InformCultureChanged()
        {
            base.InformCultureChanged();
            OnPropertyChanged("OutNewDataStateLong");
            OnPropertyChanged("OutProtectState");
        }


        /***********************************************************/
        /* setzt den Produktstatus un die Anzeige im UI             */
        /* ACHTUNG: dieser Status dient nur zu UI-Zwecken und       */
        /* soll NICHT für Logikvalidation benutzt werden!           */
        /************************************************************/
        public PR_ACT_STATES PrStatus
        {
            get
            {
                return m_prStatus;
            }

            set
            {
                ElementForeground = sForegroundCols[(int)value];
                if (NewDataState == "AERO145")
                    ElementForeground = sForegroundCols[5];

                ProtectState = sProtectStates[(int)value];
                m_prStatus = value;

                OnPropertyChanged("ElementForeground");
                OnPropertyChanged("OutProtectStateLong");
                OnPropertyChanged("ProtectStateIconPath");
            }
        }

        public string ProtectState
        {
            get
            {
                return aeroLang.MultiLanguageProvider.Instance.GetValue("ProductStates", m_strProtectState);
            }

            set
            {
                int iPrStatus = 0;
                if (value == null)
                    value = "AERO145";
                foreach (string str in sProtectStates)
                {
                    if (str == value)
                    {
                        m_prStatus = (PR_ACT_STATES)iPrStatus;
                        ElementForeground = sForegroundCols[iPrStatus];
                        if(NewDataState == "AERO145")
                            ElementForeground = sForegroundCols[5];
                        break;
                    }
                    iPrStatus++;                    
                }
                m_strProtectState = value;

                OnPropertyChanged("OutProtectState");
            }
        }

        public string ProtectStateIconPath
        {
            get
            {
                string path = System.IO.Directory.GetCurrentDirectory() + "\\Icons\\";

                switch (m_prStatus)
                {
                    case PR_ACT_STATES.PR_UNDEFINED:
                        m_strProtectStateIconPath = path + "questionGray100-100.png";
                        break;
                    case PR_ACT_STATES.PR_NOT_ACTIVATED:
                        m_strProtectStateIconPath = path + "timesRed100-100.png";
                        break;
                    case PR_ACT_STATES.PR_REQUIRES_REACTIVATION:
                        m_strProtectStateIconPath = path + "timesDarkOrange100-100.png";
                        break;
                    case PR_ACT_STATES.PR_OK:
                        m_strProtectStateIconPath = path + "checkGreen100-100.png";
                        break;
                    case PR_ACT_STATES.PR_ERROR:
                        m_strProtectStateIconPath = path + "exclamationRed100-100.png";
                        break;
                }
                return m_strProtectStateIconPath;
            }
            set
            {
                m_strProtectStateIconPath = value;
                OnPropertyChanged("ProtectStateIconPath");
            }
        }

        public bool IsProtectStateFail
        {
            get
            {
                bool bRet = true;
                if (m_prStatus == PR_ACT_STATES.PR_OK || m_prStatus == PR_ACT_STATES.PR_UNDEFINED)
                {
                    bRet = false;
                }
                return bRet;
            }

            set
            {
                OnPropertyChanged("IsProtectStateFail");
            }
        }

        public bool IsUninstallBtnEnabled
        {
            get
            {
                return m_bUninstallBtnEnabled;
            }

            set
            {
                m_bUninstallBtnEnabled = value;
                OnPropertyChanged("IsUninstallBtnEnabled");
            }
        }

        public string ProductUninstallFile
        {
            get
            {
                return m_strUninstallFile;
            }

            set
            {
                m_strUninstallFile = value;
                IsUninstallBtnEnabled = (m_strUninstallFile != "");
                OnPropertyChanged("ProductUninstallFile");
            }
        }

        public bool Uninstall()
        {
            bool bRet = false;
            if (ProductUninstallFile != null && ProductUninstallFile != "")
            {
                string strShortFileName = "";
                string strParams = "";

                bool bRes = GetUninstallFileWithoutParam(ProductUninstallFile, ref strShortFileName, ref strParams);
                if (bRes && System.IO.File.Exists((strShortFileName)))
                {
                    bRet = true;
                    Process newProcess = new Process();
                    newProcess.StartInfo.FileName = strShortFileName;
                    newProcess.StartInfo.Arguments = strParams;
                    newProcess.Start();
                }
            }
            return bRet;
        }

        private bool GetUninstallFileWithoutParam(string in_strUninstallFile, ref string out_strShortFileName,
            ref string out_strParams)
        {
            bool bRet = false;

            string strUninstall = in_strUninstallFile;
            string[] splitLong = strUninstall.Split(new char[] { '"' });
            if (splitLong.Count() > 2)
            {
                out_strShortFileName = splitLong[1];
                out_strParams = splitLong[2];
                bRet = true;
            }
            return bRet;
        }

        private string MLTranslateString(string in_strID)
        {
            return aeroLang.MultiLanguageProvider.Instance.GetValue("ProductStates", in_strID);
        }

        /// <summary>
        ///   serialisierte einen Produktdatenstring für die Produktdatenspeicherung.
        ///   So soll es den künftigen Admin Tools erleichtert werden den Anwendern
        ///   ihre Produktdaten mitzuteilen wenn Probleme auftauchen.
        /// </summary>
        /// <returns></returns>
        public string GetProductDataString()
        {
            // an den ursprünglichen string wird immer angehängt.
            string prodDataString = ""; // soll am Ende die Longstring zurückgeben

            string tempDataString = ""; // die Stringdaten technischer art
            string dataName = "";
            string dataValue = "";

            dataName = "FS-";
            dataValue = ElementName;
            tempDataString = dataName + "=" + dataValue + "\r\n";
            prodDataString += tempDataString;

            dataName = "AN";
            dataValue = ArticleNumber;
            tempDataString = dataName + "=" + dataValue + "\r\n";
            prodDataString += tempDataString;

            dataName = "SN";
            dataValue = SerialNumber;
            tempDataString = dataName + "=" + dataValue + "\r\n";
            prodDataString += tempDataString;

            dataName = "Key-R"; // ggf. gleich dem neuen Key-N
            dataValue = KeyLocalProd;
            tempDataString = dataName + "=" + dataValue + "\r\n";
            prodDataString += tempDataString;

            dataName = "Rel";
            dataValue = Release;
            tempDataString = dataName + "=" + dataValue + "\r\n";
            prodDataString += tempDataString;

            dataName = "User";
            dataValue = UserRegData;
            tempDataString = dataName + "=" + dataValue + "\r\n";
            prodDataString += tempDataString;

            dataName = "Key-A";
            dataValue = KeyRegActProd;
            tempDataString = dataName + "=" + dataValue + "\r\n";
            prodDataString += tempDataString;

            dataName = "Date";
            dataValue = ActDateProd;
            tempDataString = dataName + "=" + dataValue + "\r\n";
            prodDataString += tempDataString;

            return prodDataString;
        }

        /// <summary>
        ///   erstellt den string der gesamten Produktdaten 
        /// </summary>
        /// <returns></returns>
        public string GetAllProductDataString()
        {
            string prodDataString = "";
            if (UserRegData == "KF_ONLINE")
            {
                prodDataString += User.GetLongUserDataString();
            }
            else
            {
                prodDataString += User.GetShortUserDataString();
            }
            prodDataString += "\r\n";

            prodDataString += "[RegProdData]\r\n";
            prodDataString += GetProductDataString();
            prodDataString += "\r\n";

            return prodDataString;
        }

        /// <summary>
        ///   saved die allen Produktdaten im Dateinamen <product>.prodData im 
        /// angegeben Pfad.
        /// </summary>
        /// <param name="in_strDir">the directory to save in</param>
        /// <returns>returns the fullpath to the saved file</returns>
        public string SaveAllProductDataString(string in_strDir)
        {
            string filePath = "";

            if (!System.IO.Directory.Exists(in_strDir)) return filePath;

            try
            {
                string longDataString = GetAllProductDataString();

                string strFilePath = in_strDir + "\\" + this.ElementName + ".prodData";
                // create stream objects; using closes them, also after a failed write
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(strFilePath))
                {
                    // save string to file
                    writer.Write(longDataString);
                }


                filePath = strFilePath;
            }
            catch (System.IO.IOException e)
            {
                System.Windows.MessageBox.Show("Fehler:\r\n" + e.ToString(), "aeroShop");
            }



            return filePath;
        }


        /// <summary>
        ///   serialisierte einen Produktdatenstring für die Aktivierungsdaten.
        ///   </summary>
        /// <returns></returns>
        public string GetProductActivationData()
        {
            string prodDataString = ""; // soll am Ende die Longstring zurückgeben

            string tempDataString = ""; // die Stringdaten technischer art

            tempDataString = "SN=" + SerialNumber + "&";
            prodDataString += tempDataString;

            tempDataString = "AN=" + ArticleNumber + "&";
            prodDataString += tempDataString;

            tempDataString = "FS=" + ProductName + "&";
            prodDataString += tempDataString;

            tempDataString = "PR=" + KeyLocalProd + "&";
            prodDataString += tempDataString;

            tempDataString = "Rel=" + Release + "&";
            prodDataString += tempDataString;

            tempDataString = "SubCat=" + SubCategory + "&";
            prodDataString += tempDataString;

            tempDataString = "User=" + UserRegData + "&";
            prodDataString += tempDataString;

            return prodDataString;
        }

        /// <summary>
        ///   erstellt den string der gesamten Produktdaten 
        /// </summary>
        /// <returns></returns>
        public string GetAllProductActivationData()
        {
            string prodDataString = "";

            if (UserRegData == "KF_ONLINE")
            {
                prodDataString += User.GetLongActDataString();
            }
            else
            {
                prodDataString += User.GetShortActDataString();
            }
            prodDataString += GetProductActivationData();

            return prodDataString;
        }


        /// <summary>
        ///   Es wird das Standard-Icon für dieses Item gesetzt
        /// </summary>
        public void SetDefaultElementIconPath()
        {
            ElementIconPath = System.IO.Directory.GetCurrentDirectory() + "\\Icons\\aeroShopProduct.png";
        }

        /// <summary>
        ///   Konstruktor überladen
        /// </summary>
        /// <param name="productName"></param>
        public ShopProduct(string productName)
            : this(productName, null) { }

        /// <summary>
        ///	 Konstruktor überladen	</ summary>
        /// <param name = "productName" > </ param >
        /// <param name = "shopElement" > </ param >
        public ShopProduct(string productName, ShopElement shopElement)
            : base(productName, shopElement)
        {
            ElementType = "ShopProduct";
        }

    }
}
