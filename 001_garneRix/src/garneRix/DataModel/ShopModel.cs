using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using aeroInfo;
using aeroLang;
using aeroManager;
using Microsoft.Win32;
using MessageBox = System.Windows.MessageBox;

namespace garneRix.DataModel
{
    public class ShopModel : INotifyPropertyChanged
    {
        private ObservableCollection<ShopElement> m_categories;
        private ShopElement m_selectedElement;
        public SelectElementDelegate dSelectElement;

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ObservableCollection<ShopElement> Elements
        {
            get
            {
                return m_categories;
            }
            set
            {
                m_categories = value;
                RaisePropertyChangedEvent("Elements");
            }
        }
        public ShopElement SelectedElement
        {
            get
            {
                return m_selectedElement;
            }
            set
            {
                m_selectedElement = value;
                RaisePropertyChangedEvent("SelectedElement");
            }
        }

        public static string NowTime
        {
            get
            {
                return DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
            }
        }
        public ShopUser User
        {
            get
            {
                return m_shopUser;
            }
        }
        private ShopUser m_shopUser = new ShopUser();
        public string m_strLogMSG = "";

        public ShopModel()
        {
            //
            // DUMMY Request Message
            //
            RequestMessage = DummyRequestMessage;
        }

        public ShopHome HomeElement
        {
            get
            {
                return m_homeElement;
            }
        }
        private ShopHome m_homeElement = new ShopHome("");

        #region MSG LOG
        public void WriteLogString(String prop, String value)
        {
            m_strLogMSG += prop + "\t" + value + "\n";
            WriteLogFile();
        }
        public void WriteLogFile()
        {
            String file_path = Directory.GetCurrentDirectory() + "\\debug.txt";
            try
            {
                StreamWriter sw = new StreamWriter(file_path);
                sw.Write(m_strLogMSG);
                sw.Close();
            }
            catch (System.SystemException err)
            {
                // shown once, not for each further log line that cannot be written either
                if (!m_bLogFileErrorShown)
                {
                    m_bLogFileErrorShown = true;
                    System.Windows.Forms.MessageBox.Show("Cannot write debug.txt:" + err.ToString(), "ERROR");
                }
            }
        }
        private bool m_bLogFileErrorShown = false;
        #endregion

        #region CRUD OPERATIONS
        private const string m_strRegistryValueCategory = "Category";

        private const string m_strRegistryValueActivationKey = "MyKey";
        private const string m_strRegistryValueActivationCount = "MyCount";

        private const string m_strRegistryTelrebex = @"Software\Wow6432Node\TelreBex\";
        private const string m_strRegistryValueNewDataState = "NewDataState";
        private const string m_strRegistryValueProductPath = "ProductPath";
        private const string m_strRegistryValueUninstall = "Uninstall";

        private const string m_strRegistryValueArticleNumber = "ArticleNumber";
        private const string m_strRegistryValueRelease = "Release";
        private const string m_strRegistryValueUserRegData = "UserRegData";
        private const string m_strRegistryValueSerialNumber = "SerialNumber";

        private const string m_strRegistryValueFSX_Path = "FSX_Path";
        private const string m_strRegistryValueFSXPath = "FSXPath";
        private const string m_strRegistryValueFS9_Path = "FS9_Path";
        private const string m_strRegistryValueFS9Path = "FS9Path"; 
        private const string m_strRegistryValueFS_Path = "FS_Path";
        private const string m_strRegistryValueFSPath = "FSPath";
        private const string m_strRegistryValuePath = "Path";
        private const string m_strRegistryValueProductVersion = "ProductVersion";
        private const string m_strRegistryValueSubCategory = "SubCategory";

        private string ReplaceCategoryName(RegistryKey prodKey)
        {
            string strCatName = "";
            try
            {
                strCatName = (string)prodKey.GetValue(m_strRegistryValueCategory);
                if(strCatName == "")
                {
                    prodKey.SetValue(m_strRegistryValueCategory,"Others");
                    strCatName = "Others";
                }
            }
            catch(Exception)
            {
                strCatName = "Others";
            }
            return strCatName;
        }
        public bool ReadRegInitProds()
        {
            try
            {
                string strProdName,
                    strCatName,
                    strNewDataState,
                    strProdPath,
                    strUninstall,
                    strArticleNumber,
                    strActivationKey,
                    strActivationCount,
                    strRelease,
                    strUserRegData,
                    strSerialNumber
                    ;
                RegistryKey baseReg = Registry.LocalMachine;

                WriteLogString("--------------", "");
                WriteLogString("Registry.LocalMachine:", "");
                if (baseReg == null)
                {
                    WriteLogString("", "null");
                }
                else
                {
                    WriteLogString("", "");
                }

                RegistryKey RegTelreBex = Registry.LocalMachine.OpenSubKey(m_strRegistryTelrebex);

                if (RegTelreBex == null)
                {
                    WriteLogString("OpenSubKey:", "null");
                }
                else
                {
                    WriteLogString("OpenSubKey:", "");
                    RegTelreBex.Close();
                }

                // read only: the products are only read here, which a normal user may do
                RegistryKey productsRootKey = Registry.LocalMachine.OpenSubKey(m_strRegistryTelrebex);

                if (productsRootKey == null)
                {
                    WriteLogString("OpenSubKey:", "null");
                }
                else
                {
                    WriteLogString("OpenSubKey:", "");
                }

                if (productsRootKey != null)
                {
                    String[] allProdsKeyNames = productsRootKey.GetSubKeyNames();
                    // a product with a broken entry is logged and skipped, the others are still read
                    foreach(string prodKeyName in allProdsKeyNames)
                    try
                    {
                        WriteLogString("allProdsKeyNames", "");
                        WriteLogString("", prodKeyName);

                        if (CheckNameEnabled(prodKeyName))
                        {
                        // read additional info from registry
                            strProdName = prodKeyName;
                            RegistryKey prodKey = productsRootKey.OpenSubKey(prodKeyName);
                            if (prodKey != null)
                            {


                                string strFSPath = (string)prodKey.GetValue(m_strRegistryValueFSX_Path);
                                if (strFSPath == null || strFSPath == "")
                                {
                                    strFSPath = (string)prodKey.GetValue(m_strRegistryValueFSXPath);

                                    if (strFSPath == null || strFSPath == "")
                                    {
                                        strFSPath = (string)prodKey.GetValue(m_strRegistryValueFS9_Path);

                                        if (strFSPath == null || strFSPath == "")
                                        {
                                            strFSPath = (string)prodKey.GetValue(m_strRegistryValueFS9Path);

                                            if (strFSPath == null || strFSPath == "")
                                            {
                                                strFSPath = (string)prodKey.GetValue(m_strRegistryValueFS_Path);
                                                if (strFSPath == null || strFSPath == "")
                                                {
                                                    strFSPath = (string)prodKey.GetValue(m_strRegistryValueFSPath);
                                                    if (strFSPath == null || strFSPath == "")
                                                    {
                                                        strFSPath = (string)prodKey.GetValue(m_strRegistryValuePath);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                string strProdVersion = (string)prodKey.GetValue(m_strRegistryValueProductVersion);

                                string strProdSubCat = (string)prodKey.GetValue(m_strRegistryValueSubCategory);

                                strFSPath = strFSPath != null ? strFSPath : "";
                                WriteLogString("strFSPath:", strFSPath);

                                strProdVersion = strProdVersion != null ? strProdVersion : "";
                                WriteLogString("strProdVersion:", strProdVersion);

                                if (strFSPath != "" || strProdVersion != "")
                                {

                                    strProdPath = (string)prodKey.GetValue(m_strRegistryValueProductPath);
                                    WriteLogString("strProdPath:", strProdPath);

                                    strUninstall = (string)prodKey.GetValue(m_strRegistryValueUninstall);
                                    WriteLogString("strUninstall:", strUninstall);

                                    strCatName = ReplaceCategoryName(prodKey);
                                    WriteLogString("strCatName:", strCatName);

                                    strNewDataState = (string)prodKey.GetValue(m_strRegistryValueNewDataState);
                                    WriteLogString("strNewDataState:", strNewDataState);

                                    strArticleNumber= (string)prodKey.GetValue(m_strRegistryValueArticleNumber);
                                    WriteLogString("strArticleNumber:", strArticleNumber);

                                    strActivationKey = (string)prodKey.GetValue(m_strRegistryValueActivationKey);
                                    WriteLogString("strActivationKey:", string.IsNullOrEmpty(strActivationKey) ? "" : "***");

                                    strActivationCount = (string)prodKey.GetValue(m_strRegistryValueActivationCount);
                                    WriteLogString("strActivationCount:", strActivationCount);

                                    strRelease = (string)prodKey.GetValue(m_strRegistryValueRelease);
                                    WriteLogString("strRelease:", strRelease);

                                    strUserRegData = (string)prodKey.GetValue(m_strRegistryValueUserRegData);
                                    WriteLogString("strUserRegData:", strUserRegData);

                                    strSerialNumber = (string)prodKey.GetValue(m_strRegistryValueSerialNumber);
                                    WriteLogString("strSerialNumber:", string.IsNullOrEmpty(strSerialNumber) ? "" : "***");

                                    strCatName = strCatName != null ? strCatName.Trim() : "";
                                    strProdName = strProdName != null ? strProdName.Trim() : "";
                                    if (strProdName != "")
                                    {
                                        ShopProduct addedProd = AddProduct(strProdName, strCatName, "");
                                        if (addedProd != null)
                                        {
                                            addedProd.Init();
                                            addedProd.NewDataState = strNewDataState != null ? strNewDataState.Trim() : "";
                                            addedProd.ProductPath = strProdPath != null ? strProdPath.Trim() : "";
                                            addedProd.ProductUninstallFile = strUninstall != null ? strUninstall.Trim() : "";
                                            addedProd.ArticleNumber = strArticleNumber != null ? strArticleNumber.Trim() : "";

                                            addedProd.KeyRegActProd = strActivationKey != null ? strActivationKey.Trim() : "";

                                            addedProd.Release= strRelease != null ? strRelease.Trim() : "";
                                            addedProd.UserRegData= strUserRegData != null ? strUserRegData.Trim() : "";
                                            addedProd.SerialNumber= strSerialNumber != null ? strSerialNumber.Trim() : "";
                                            addedProd.FSPath= strFSPath.Trim();
                                            addedProd.Version= strProdVersion.Trim();
                                            if (strActivationCount == null || strActivationCount == "")
                                            {
                                                strActivationCount = "0";
                                            }
                                            addedProd.ActivationCount = Convert.ToInt32(strActivationCount.Trim());


                                            addedProd.SubCategory = strProdSubCat != null ? strProdSubCat.Trim() : "";

                                            addedProd.FindAESTrafficFile();
                                            addedProd.FindPDFFiles();
                                            addedProd.FindEXEFiles();

                                            WriteLogString("found Product:", strProdName);
                                        }
                                    }
                                    else
                                    {
                                        WriteLogString("no Shop-Product:", "");
                                    }
                                }
                                prodKey.Close();
                            }
                        }
                    }
                    catch(System.SystemException err)
                    {
                        WriteLogString("catch(System.SystemException err)",err.ToString());
                    }
                    productsRootKey.Close();
                }
            }
            catch(System.SystemException err)
            {
                WriteLogString("catch(System.SystemException err)",err.ToString());
                return(false);
            }
            return(true);
        }

        /*
         * CheckInstallProduct
         */
        private bool CheckInstallProduct(string in_strProdName,string in_strProdPath)
        {
            bool res = false;
            string strName = in_strProdName != null ? in_strProdName : "";
            string strPath = in_strProdPath != null ? in_strProdPath : "";
            if(strName != "" && strPath != "")
            {
                res = SearchForProdDir(strPath);
            }
            return(res);
        }
        private bool SearchForProdDir(string in_strProdPath)
        {
            return(Directory.Exists(in_strProdPath));
        }
        #endregion

        #region UPDATE-SERVICES
        public void UpdateProdInfo(ShopProduct in_prod)
        {
            ProdInfo prodInfo = new ProdInfo();
            prodInfo.Init(this);
            prodInfo.UpdateProdInfo(in_prod);
        }
        #endregion

        #region CATEGORIES OPERATIONS
        // EVENT Request Message: initiate by ShopModel
        public DRequestMessage RequestMessage;
        // called direct from App 
        public void Init()
        {
            // User information
            WriteLogString("User.Init START", "");
            WriteLogString("--------------", "");
            WriteLogString("Directory.GetCurrentDirectory()", Directory.GetCurrentDirectory());
            WriteLogString("--------------", "");


            User.Init();

            // Home
            m_selectedElement = HomeElement;
            if (RequestMessage != null)
            {
                RequestMessage("", 1, 1, 10);
            }

            // Categories and Products
            WriteLogString("User.Init END", "");
            WriteLogString("--------------", "");
            WriteLogString("Init SubCategories and Products START", "");
            InitHome();

            WriteLogString("--------------", "");
            WriteLogString("--------------", "");
            WriteLogString("--------------", "");

            if(!UpdateLauncher.IsUserBreakSearchForUpdate)
            {
                InitSoftwareUpdate();
            }
            WriteLogString("--------------", "");
            WriteLogString("--------------", "");
            WriteLogString("--------------", "");


            InitKategorien();
        }
        public void InitKategorien()
        {
            // Categories and Products
            InitKategorienSub();

            if(RequestMessage != null)
            {
                RequestMessage("", 10, 1, 70);
            }

            WriteLogString("Init SubCategories and Products END", "");
            WriteLogString("--------------", "");
            WriteLogString("--------------", "");

            // Link to aerostyle.dll
            InitAeroStyle();
            if (RequestMessage != null)
            {
                RequestMessage("", 70, 1, 98);
            }

            // Produkt version information
            InitProdInfo();

            WriteLogString("--------------", "");
            WriteLogString("--------------", "");
            WriteLogString("--------------", "");
            if (RequestMessage != null)
            {
                RequestMessage("", 98, 1, 100);
            }

            // DUMMY Request Message
            RequestMessage = DummyRequestMessage;
            WriteLogString("--------------", "");
            WriteLogString("--------------", "");
            RaisePropertyChangedEvent("Elements");
        }
        public void ReInitCatsAndSelectedProduct(string in_strProdName)
        {
            InitKategorien();

            ShopProduct prod = TryFindElementByName(in_strProdName) as ShopProduct;

            if (prod != null && dSelectElement != null)
            {
                dSelectElement(prod);
            }

        }

        #region AERO STYLE
        private MAeroStyle m_aeroStyle;

        public void DummyRequestMessage(string message, int progressValue, int autoStep, int nextProgressValue)
        {

        }
        public void CloseWindow()
        {
            if (m_aeroStyle != null)
            {
                m_aeroStyle.CloseWindow();
            }
        }
        #endregion

        public MAeroStyle AeroStyle
        {
            get
            {
                return m_aeroStyle;
            }
        }
        public void InitHome()
        {
            // Copy infotext from Localfile and concat
            string strInfoText = GetHomeInfoText(HomeElement.ElementName);

            // set figure dynamic
            HomeElement.InitElementLanguageTexts(strInfoText);
            HomeElement.ElementIconPath = GetHomeIconPath();
            HomeElement.ElementImagePath = GetHomeImagePath();

            HomeElement.NewsCategoryNumber = ENewsCategory.AS_NEWS_FS;
        }
        public void InitAeroStyle()
        {
            // Link to aerostyle.dll
            m_aeroStyle = new MAeroStyle(this);
            m_aeroStyle.Init();
            m_aeroStyle.WriteAeroClientBlobFile();

        }
        public void InitProdInfo()
        {
            ProdInfo prodInfo = new ProdInfo();
            prodInfo.Init(this);
            prodInfo.InitProdInfos();
        }
        public void InitSoftwareUpdate()
        {
            UpdateLauncher launcher = new UpdateLauncher();
            bool isSet = launcher.Init(HomeElement.AssemblyVersion);
            if(isSet)
            {
                bool isInstallable = launcher.CheckLocalVersionUpdate();
                if(isInstallable)
                {
                    string strMBoxText = MultiLanguageProvider.Instance.GetValue("systemEN","text524");

                    strMBoxText += " (" + launcher.NewDotVersion + ")";

                    strMBoxText += MultiLanguageProvider.Instance.GetValue("systemEN", "text525");

                    string strTitle = MultiLanguageProvider.Instance.GetValue("systemEN", "text523");

                    if(RequestMessage != null)
                    {
                        RequestMessage("",0,0,0);
                    }

                    MessageBoxResult result = MessageBox.Show(strMBoxText, strTitle,
                        MessageBoxButton.YesNo);
                        
                    if(MessageBoxResult.Yes == result)
                    {
                        isInstallable = launcher.StartUpdate();
                        if(isInstallable)
                        {
                            CloseWindow();
                            System.Environment.Exit(0);
                        }
                    }
                }
            }
        }

        public bool InitKategorienSub()
        {
            if (m_categories != null)
            {
                m_categories.Clear();
                m_categories = null;
            }
            if (m_categories == null)
            {
                m_categories = new System.Collections.ObjectModel.ObservableCollection<ShopElement>();
            }
            m_categories.Clear();

            string catName = "FlightSimulatorX";
            AddCategory(catName);
            catName = "Prepar3D";
            AddCategory(catName);
            catName = "FlightSim.com";
            AddCategory(catName);

            ReadRegInitProds();
            return (true);
        }
        #region (new) ADD CATEGORIES
        // ICONS AND IMAGES
        public string GetHomeIconPath()
        {
            string home_icon_path = System.IO.Directory.GetCurrentDirectory() + "\\res\\res482.png";
            FileInfo fileIcon = new FileInfo(home_icon_path);
            if (fileIcon.Exists)
            {
                return home_icon_path;
            }
            return "";
        }
        public string GetHomeImagePath()
        {
            string home_img_path = System.IO.Directory.GetCurrentDirectory() + "\\res\\res417.jpg";
            FileInfo fileImage = new FileInfo(home_img_path);
            if (fileImage.Exists)
            {
                return home_img_path;
            }
            return "";
        }
        public string GetCategoryIconPath(string catName)
        {
            string catShortName = catName.Replace('/', '_');
            string cat_icon_path = System.IO.Directory.GetCurrentDirectory() + "\\res\\" + catShortName + "_ICO.png";

            FileInfo fileIcon = new FileInfo(cat_icon_path);
            if (fileIcon.Exists)
            {
                return cat_icon_path;
            }
            return "";
        }
        public string GetCategoryImagePath(string catName)
        {
            string catShortName = catName.Replace('/', '_');
            string cat_img_path = System.IO.Directory.GetCurrentDirectory() + "\\res\\" + catShortName + "_IMG.jpg";

            FileInfo fileImage = new FileInfo(cat_img_path);
            if (fileImage.Exists)
            {
                return cat_img_path;
            }
            return "";
        }
        // READ INFO TEXTS
        public string GetCategoryInfoText(string catName)
        {
            string strCatInfoText = "";
            string catShortName = catName.Replace('/', '_');
            string txt_info_path = System.IO.Directory.GetCurrentDirectory() + "\\res\\" + catShortName + "_INFO.txt";
            StreamReader infoReader = null;

            // TEST FILE
            FileInfo infoFile = new FileInfo(txt_info_path);
            if (!infoFile.Exists)
            {
                // DUMMY INFO FILE EXISTS?
                txt_info_path = System.IO.Directory.GetCurrentDirectory() + "\\res\\dummy.txt";
                infoFile = new FileInfo(txt_info_path);
                if (!infoFile.Exists)
                {
                    return strCatInfoText;
                }
            }
            // READ INFO FILE
            try
            {
                infoReader = new System.IO.StreamReader(txt_info_path);
                strCatInfoText = infoReader.ReadToEnd();
            }
            catch (System.Exception except)
            {
                System.Console.Write(except.Message, "Error");
            }
            finally
            {
                if (infoReader != null)
                {
                    infoReader.Close();
                }
            }
            return strCatInfoText;
        }
        public string GetHomeInfoText(string homeName)
        {
            string strInfoText = "";
            string txt_info_path = System.IO.Directory.GetCurrentDirectory() + "\\res\\" + homeName + "_INFO.txt";
            StreamReader infoReader = null;

            FileInfo infoFile = new FileInfo(txt_info_path);
            if (!infoFile.Exists)
            {
                return strInfoText;
            }

            // read file
            try
            {
                infoReader = new System.IO.StreamReader(txt_info_path);
                strInfoText = infoReader.ReadToEnd();
            }
            catch (System.Exception except)
            {
                System.Console.Write(except.Message, "Error");
            }
            finally
            {
                if (infoReader != null)
                {
                    infoReader.Close();
                }
            }
            return strInfoText;
        }
        // (!!!) CONSTRUCT SHOP
        public ShopCategory AddCategory(string strCatName)
        {
            ShopCategory shopCat = null;

            if (strCatName != "")
            {
                // create this new ShopElement in shopelement model
                shopCat = new ShopCategory(strCatName);
                // Initialize objects

                // ICON
                shopCat.ElementIconPath = GetCategoryIconPath(strCatName);
                if (shopCat.ElementIconPath == "")
                {
                    shopCat.ElementIconPath = System.IO.Directory.GetCurrentDirectory() + "\\res\\res482.png";
                }

                // IMAGE
                shopCat.ElementImagePath = GetCategoryImagePath(strCatName);
                if (shopCat.ElementImagePath == "")
                {
                    shopCat.ElementImagePath = System.IO.Directory.GetCurrentDirectory() + "\\res\\res417.jpg";
                }

                // READ INFO TEXT FROM File
                string strCatInfoText = GetCategoryInfoText(strCatName);
                shopCat.InitElementLanguageTexts(strCatInfoText);

                m_categories.Add(shopCat);
            }
            return shopCat;

        }
        private bool CheckNameEnabled(string in_strProdName)
        {
            bool isEnabled = true;
            char[] chProd = in_strProdName.ToCharArray();
            if (chProd.Length > 0)
            {
                char ch = chProd[0];
                if (ch == '{')
                {
                    isEnabled = false;
                }
            }
            else
            {
                isEnabled = false;
            }
            return (isEnabled);
        }
        public ShopProduct AddProduct(string strProdName, string strCatName, string strProdIconPath)
        {
            bool isFoundCategory = false;
            ShopProduct shopProd;

            ShopCategory shopCat = null;

            shopProd = new ShopProduct(strProdName);
            if (strProdIconPath != "")
            {
                shopProd.ElementIconPath = strProdIconPath;
            }
            else
            {
                shopProd.ElementIconPath = System.IO.Directory.GetCurrentDirectory() + "\\res\\res482.png";
            }
            if (strCatName == "" || strCatName == null)
            {
                strCatName = "Others";
            }
            foreach (ShopCategory cat in m_categories)
            {
                if (cat.ElementName == strCatName)
                {
                    shopCat = cat;
                    isFoundCategory = true;
                    break;
                }
            }
            // Add Category if not found
            if (!isFoundCategory)
            {
                shopCat = AddCategory(strCatName);
            }

            shopCat.SubElements.Add(shopProd);
            shopProd.ParentCategory = shopCat;

            return shopProd;
        }

        #endregion
        #endregion

        #region PRODUCT ACTIVATION MANAGEMENT
        public ShopCategory TryFindCategoryByName(string catName)
        {
            var val = TryFindElementByName(catName);
            if (null == val)
            {
                return null;
            }
            var result = (val.ElementType == "Category") ? (ShopCategory)val : null;
            return (result);
        }
        public ShopElement TryFindElementByName(string elementName)
        {
            return (TryFindElementByName(null, elementName));
        }
        public ShopElement TryFindElementByName(ShopElement parent, string elementName)
        {
            var subElements = parent == null ? m_categories : parent.SubElements;
            foreach (var shopelement in subElements)
            {
                if (shopelement.ElementName == elementName)
                {
                    return (shopelement);
                }
                ShopElement elem = TryFindElementByName(shopelement, elementName);
                if (elem != null)
                {
                    return (elem);
                }
            }
            return (null);
        }
        public void UpdateSelectedProductNewActivationKey()
        {
            ShopProduct selectedProduct = (ShopProduct)SelectedElement;

            UpdateNewActivationKey(selectedProduct);
        }
        public bool UpdateNewActivationKey(ShopProduct in_shopProduct)
        {
            bool res = false;

            if (in_shopProduct != null && in_shopProduct.KeyNewActProd != "" && AeroStyle != null)
            {
                WriteActivationKeyInRegistry(in_shopProduct);

                res = AeroStyle.CheckActivationKey(in_shopProduct.ElementName, in_shopProduct.ArticleNumber);

                in_shopProduct.IsActivationKeyEnabled = res;

                if (res)
                {
                    in_shopProduct.ActDateProd = NowTime;

                    in_shopProduct.KeyBlobActProd = in_shopProduct.KeyNewActProd;
                    AeroStyle.WriteAeroAppsBlobFile();
                    res = true;
                }
            }

            if (res)
            {
                res = DeSignProduct(in_shopProduct);
            }
            else if (in_shopProduct != null)
            {
                in_shopProduct.PrStatus = PR_ACT_STATES.PR_ERROR;
            }
            return (res);
        }
        public void UpdateSelectedProductNewData()
        {
            ShopProduct selectedProduct = (ShopProduct)SelectedElement;

            UpdateNewData(selectedProduct);
        }
        public bool UpdateNewData(ShopProduct in_shopProduct)
        {
            bool res = false;

            if (in_shopProduct != null && AeroStyle != null)
            {
                res = AeroStyle.CheckActivationKey(in_shopProduct.ElementName, in_shopProduct.ArticleNumber);

                in_shopProduct.IsActivationKeyEnabled = res;

                // Designate the right product type
                if (res)
                {
                    res = DeSignProduct(in_shopProduct);
                }
            }
            return (res);
        }
        public bool ResetNewDataStateInRegistry(ShopProduct in_shopProduct)
        {
            if (in_shopProduct == null)
            {
                return (true);
            }
            string strProdName = in_shopProduct.ElementName;
            try
            {
                RegistryKey RegTelreBex = Registry.LocalMachine.OpenSubKey(ShopModel.m_strRegistryTelrebex);
                if (RegTelreBex != null)
                {
                    String[] allProdsKeyNames = RegTelreBex.GetSubKeyNames();
                    foreach (string prodKeyName in allProdsKeyNames)
                    {
                        if (prodKeyName == strProdName)
                        {
                            RegistryKey prodKey = RegTelreBex.OpenSubKey(prodKeyName, true);
                            if (prodKey != null)
                            {
                                prodKey.SetValue(ShopModel.m_strRegistryValueNewDataState, "");

                                in_shopProduct.NewDataState = "";

                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.ToString());
            }
            return (true);
        }

        #region DESIGN PRODUCT INTERFACE
        public bool DeSignProduct(ShopProduct in_shopProduct)
        {
            bool res = false;

            ShopCategory ProdCat = in_shopProduct.ParentCategory;

            if (ProdCat != null)
            {
                if (ProdCat.ElementName == "FlightSimulatorX")
                {
                    res = DeSignScenery(in_shopProduct);
                    res = true;
                    if (res)
                    {
                        ResetNewDataStateInRegistry(in_shopProduct);
                    }
                }
                else if (ProdCat.ElementName == "Prepar3D")
                {
                    res = ResetNewDataStateInRegistry(in_shopProduct);
                }
                else if (ProdCat.ElementName == "FlightSim.com")
                {
                    res = ResetNewDataStateInRegistry(in_shopProduct);
                }
            }
            return (res);
        }
        public bool DeSignScenery(ShopProduct in_shopProduct)
        {
            AeroStyle.DeSignScenery(in_shopProduct);
            return (true);
        }

        public bool RemoveActivationKey(ShopProduct in_prod)
        {
            bool isRemoved = false;

            try
            {
                string strKeyPath = m_strRegistryTelrebex + in_prod.ElementName;

                RegistryKey prodKey = Registry.LocalMachine.OpenSubKey(strKeyPath, true);
                if (prodKey != null)
                {
                    prodKey.SetValue(ShopModel.m_strRegistryValueActivationKey, "", RegistryValueKind.String);
                    prodKey.SetValue(ShopModel.m_strRegistryValueActivationCount, in_prod.ActivationCount, RegistryValueKind.String);

                    // CHECK
                    string strActKey = (string)prodKey.GetValue(ShopModel.m_strRegistryValueActivationKey);
                    if (strActKey == "")
                    {
                        in_prod.IsActivationKeyEnabled = false;

                        in_prod.KeyRegActProd = strActKey;
                        in_prod.KeyNewActProd = strActKey;
                        in_prod.KeyBlobActProd = strActKey;

                        in_prod.PrStatus = PR_ACT_STATES.PR_NOT_ACTIVATED;

                        AeroStyle.ResetBGLs(in_prod);

                        isRemoved = true;
                    }
                }
            }
            catch (System.SystemException err)
            {
                WriteLogString("catch", err.ToString());
            }
            return (isRemoved);
        }

        public bool WriteActivationKeyInRegistry(ShopProduct in_shopProduct)
        {
            if (in_shopProduct == null)
            {
                return (true);
            }
            string strProdName = in_shopProduct.ElementName;
            try
            {
                RegistryKey RegTelreBex = Registry.LocalMachine.OpenSubKey(ShopModel.m_strRegistryTelrebex);
                if (RegTelreBex != null)
                {
                    String[] allProdsKeyNames = RegTelreBex.GetSubKeyNames();
                    foreach (string prodKeyName in allProdsKeyNames)
                    {
                        if (prodKeyName == strProdName)
                        {
                            RegistryKey prodKey = RegTelreBex.OpenSubKey(prodKeyName, true);
                            if (prodKey != null)
                            {
                                prodKey.SetValue(ShopModel.m_strRegistryValueActivationKey, in_shopProduct.KeyNewActProd);
                                prodKey.SetValue(ShopModel.m_strRegistryValueActivationCount, in_shopProduct.ActivationCount, RegistryValueKind.String);
                                in_shopProduct.KeyRegActProd = in_shopProduct.KeyNewActProd;    // momentane Aktivierung
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.ToString());
            }
            return (true);
        }
        #endregion
        #endregion
        #region SAVE-SHOP 
        public bool IsExistSeasonTool
        {
            get
            {
                bool res = false;
                string fs_path = GetFSXPath();
                if(Directory.Exists(fs_path))
                {
                    res = true;
                }

                return (res);
            }
        }
        public string GetArticleNumberList()
        {
            string artlist = "";
            string artNum = "";

            var cats = Elements;
            foreach (ShopCategory cat in cats)
            {
                var prods = cat.SubElements;
                foreach (ShopProduct prod in prods)
                {
                    artNum = prod.ArticleNumber;
                    if(artNum != "")
                    {
                        artlist += artNum + ";";
                    }
                }
            }
            if(artlist.Length > 0)
            {
                artlist = artlist.Remove(artlist.Length - 1);
            }
            return (artlist);
        }
        public int FindArticleNumberAndSetNewVersion(ProductVersionUpdate in_productVersionUpdate)
        {
            int countNewVersions = 0;
            var cats = Elements;

            foreach (ShopCategory cat in cats)
            {
                var prods = cat.SubElements;
                foreach (ShopProduct prod in prods)
                {
                    if (prod.ArticleNumber == in_productVersionUpdate.ArticleNumber)
                    {
                        if (prod.FSType == PR_FS_TYPE.FSXVersion)
                        {
                            prod.NewVersion = in_productVersionUpdate.FSXVersion;
                        }
                        else if (prod.FSType == PR_FS_TYPE.FS9Version)
                        {
                            prod.NewVersion = in_productVersionUpdate.FS9Version;
                        }
                        if (prod.NewVersion == "")
                        {
                            prod.NewVersion = in_productVersionUpdate.UndefVersion;
                        }
                        if (prod.IsFindNewVersion)
                        {
                            countNewVersions++;
                        }

                    }
                }
            }

            return (countNewVersions);
        }
        public string GetDocumentKopf()
        {
            string res = "";

            string strName = "",
                strValue = "",
                strAdd = "";


            strName = "TELREBEX Shop(c) Version";
            strValue = HomeElement.AssemblyVersion;
            strAdd = strName + "\t" + strValue + "\r\n";
            res += strAdd;

            res += "\r\n";

            strName = "Date";
            strValue = NowTime;
            strAdd = strName + "\t" + strValue + "\r\n";
            res += strAdd;

            return (res);
        }
        private string MLTranslateString(string in_strID)
        {
            return (MultiLanguageProvider.Instance.GetValue("systemEN", in_strID));

        }
        public string SaveProductDataString(ShopProduct in_product)
        {
            string strFileName = "";
            string strFSDir = m_aeroStyle.GetExistConfigDir();
            if (!Directory.Exists(strFSDir))
            {
                return (strFileName);
            }
            try
            {
                string strTitle = "";
                strTitle += MLTranslateString("text1510");
                strTitle += "\r\n";
                strTitle += GetDocumentKopf();
                strTitle += "\r\n";

                strTitle += in_product.GetAllProductDataString();

                string filePath = strFSDir + "\\" + in_product.ElementName + ".txt";
                StreamWriter sw = new StreamWriter(filePath);
                sw.Write(strTitle);
                sw.Close();

                strFileName = filePath;
            }
            catch (System.IO.IOException exp)
            {
                System.Windows.MessageBox.Show("Error: " + exp.ToString(), "ERROR");
            }
            return (strFileName);
        }
        #endregion

        #region REGISTRY OPERATIONS
        public static string GetFSXPath()
        {
            string strPath = "";
            try
            {
                RegistryKey registryKey = Registry.LocalMachine;
                if (registryKey == null)
                {
                    System.Windows.MessageBox.Show("Error: No access to LOCAL_MACHINE!", "ERROR");
                }
                else
                {
                    string strKey = @"Software\Wow6432Node\TelreBex\FlightSimulatorX";
                    RegistryKey registryKeySoftware = Registry.LocalMachine.OpenSubKey(strKey);
                    if (registryKeySoftware != null)
                    {
                        strPath = (string)registryKeySoftware.GetValue("Path");
                    }
                }
            }
            catch (System.SystemException)
            {
            }
            strPath = strPath == null ? "" : strPath;
            return (strPath);
        }
        public static string GetFS9Path()
        {

            string strPath = "";
            try
            {
                RegistryKey registryKey = Registry.LocalMachine;
                if (registryKey == null)
                {
                    System.Windows.MessageBox.Show("Error: No access to LOCAL_MACHINE!", "ERROR");
                }
                else
                {
                    string strKey = @"Software\Wow6432Node\TelreBex\FlightSim.com";
                    RegistryKey registryKeySoftware = Registry.LocalMachine.OpenSubKey(strKey);
                    if (registryKeySoftware == null)
                    {
                        System.Windows.MessageBox.Show("Error: No access to FS9PATH!", "ERROR");
                    }
                    else
                    {
                        strPath = (string)registryKeySoftware.GetValue("FS9Path");
                    }
                }
            }
            catch (System.SystemException err)
            {
                System.Windows.MessageBox.Show("Error: " + err.ToString(), "ERROR");
            }
            strPath = strPath == null ? "" : strPath;
            return (strPath);
        }

        #endregion
    }
}
