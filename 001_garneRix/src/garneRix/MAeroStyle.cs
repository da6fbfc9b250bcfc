using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Windows;
using System.Xml.Serialization;
using System.IO;
using aeroCrypt;
using garneRix.DataModel;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Linq;

namespace garneRix
{
    public class MAeroStyle
    {
        // - Code
        private const int CHK_FAIL = 0;
        private const int CHK_SUCCESS = 1;
        private const int CHK_NOT_FIND_SCEN_DIR = 2;
        private const int CHK_NOT_SIGN_SCEN = 3;
        /// - text
        private const string STR_CHK_FAIL = "id_";
        private const string STR_CHK_SUCCESS = "";
        private const string STR_CHK_NOT_FIND_SCEN_DIR = "id_not_find_scen_dir";
        private const string STR_CHK_NOT_SIGN_SCEN = "id_vvvv";

        private ShopModel m_shopModel;
        private List<MAeroSignThread> m_AeroSignThreadList = new List<MAeroSignThread>();
        private bool bTestXML = true;
        private string m_strHW = "SomeHardware";

        public MAeroStyle(ShopModel in_shopModel)
        {
            m_shopModel = in_shopModel;
        }

        public void CloseWindow() 
        {
            WriteAeroAppsBlobFile();
            foreach (MAeroSignThread sign_thrg in m_AeroSignThreadList)
            {
                sign_thrg.StopThread();
            }

            m_AeroSignThreadList.Clear();
        }

        public void Init() 
        {
            m_shopModel.WriteLogString("", "");
            m_shopModel.WriteLogString("", "");
            InitStyle();

            ReadAeroAppsBlobFile();

            InitAllKeys();
            m_shopModel.WriteLogString("", "");
            m_shopModel.WriteLogString("", "");
        }

        public void InitAllKeys() 
        {
            if (m_shopModel == null) 
            {
                return;
            }

            m_shopModel.WriteLogString("", "");
            ObservableCollection<ShopElement> rootElements = m_shopModel.Elements;
            int cat_count = rootElements.Count;
            foreach (ShopCategory cat in rootElements) 
            {
                m_shopModel.WriteLogString("", cat.ElementName);

                ObservableCollection<ShopElement> prodList = cat.SubElements;

                foreach (ShopProduct sp in prodList) 
                {
                    m_shopModel.WriteLogString("", "");
                    m_shopModel.WriteLogString("", sp.ElementName);
                    m_shopModel.WriteLogString("", sp.ArticleNumber);

                    bool exist = System.IO.File.Exists("");
                    if (exist)
                        m_shopModel.WriteLogString("", "");
                    else
                        m_shopModel.WriteLogString("", "");

                    // local blob string new calculated
                    bool bActEnabled = false;
                    string strLocalKey = "";
                    if (sp.ArticleNumber != "")
                    {
                        strLocalKey = CreateLocalProdKey(sp.ArticleNumber);
                    }
                    sp.KeyLocalProd = strLocalKey;

                    if (sp.KeyLocalProd != "")
                    {
                        m_shopModel.WriteLogString("", strLocalKey);
                        // try to compare local blob string with blob string from db.
                        // if (db.blob == local.blob) then activate BGLs
                        bActEnabled = CheckActivationKey(sp.ElementName, sp.ArticleNumber);

                        if (bActEnabled)
                            m_shopModel.WriteLogString("", "");
                        else
                            m_shopModel.WriteLogString("", "");
                    }
                    else
                        m_shopModel.WriteLogString("", "");

                    sp.IsActivationKeyEnabled = bActEnabled;

                    // only sceneries for check and bgl files
                    if (sp.ParentCategory.ElementName == "")
                    {
                        if (sp.KeyRegActProd != "")
                        {
                            // a reg blob string is written in db. 
                            // check count > z.B. 10 if so start encryption of blobs in background
                            CheckBGLS(sp, bActEnabled);
                        }
                        else
                        {
                            EncryptUndefinedBGLS(sp);
                        }
                    }
                }
            }
            m_shopModel.WriteLogString("", "");
            m_shopModel.WriteLogString("", "");
        }

        private int GetBlobFileCount(string in_strPath, int in_count)
        {
            int count = 0;
            try
            {
                if (System.IO.Directory.Exists(in_strPath))
                {
                    m_shopModel.WriteLogString("", "");
                    m_shopModel.WriteLogString("", in_strPath);
                    DirectoryInfo rootDir = new DirectoryInfo(in_strPath);
                    DirectoryInfo[] subDirs = rootDir.GetDirectories();

                    foreach (DirectoryInfo curDir in subDirs)
                    {
                        string dirname = curDir.Name;
                        string path = in_strPath + "\\" + dirname;
                        count += GetBlobFileCount(path, in_count);
                    }

                    FileInfo[] files = rootDir.GetFiles("");
                    int i = files.Count();
                    count += i;
                }
            }
            catch (System.IO.IOException e)
            {
                Console.WriteLine(e.ToString());                
            }
            return count;
        }

        public void ResetBGLs(ShopProduct in_prod) 
        {
            bool bActEnabled = false;
            if (in_prod.ParentCategory.ElementName == "" && in_prod.KeyRegActProd == "")
            {
                CheckBGLS(in_prod, bActEnabled);
            }
        }

        private void CheckBGLS(ShopProduct in_prod, bool in_bActEnabled)
        {
            int count = 0;
            count = GetBlobFileCount(in_prod.ProductPath, count);

            // if files are signed and user has deactivated the product 
            if (count < 10 && !in_bActEnabled)
            {
                MAeroSignThread sign_thrg = new MAeroSignThread();
                m_AeroSignThreadList.Add(sign_thrg);
                sign_thrg.StartEncryptFiles(in_prod.ProductPath);
            }
            // if files are not signed and user has activated the product
            else if (in_bActEnabled)
            {
                MAeroSignThread sign_thrg = new MAeroSignThread();
                m_AeroSignThreadList.Add(sign_thrg);
                sign_thrg.StartDecryptFiles(in_prod.ProductPath);
            }
            count = 0;
            count = GetBlobFileCount(in_prod.ProductPath, count);
            if (count > 0)
            {
                in_prod.NewDataState = "";
            }
        }

        private void EncryptUndefinedBGLS(ShopProduct in_prod)
        {
            MAeroSignThread sign_thrg = new MAeroSignThread();
            m_AeroSignThreadList.Add(sign_thrg);
            sign_thrg.StartDecryptFiles(in_prod.ProductPath);
        }

        public string GetExistConfigDir() 
        {
            string curr_ver = Directory.GetCurrentDirectory();
            string config_dir = curr_ver + "";
            DirectoryInfo fi = null;
            if (!Directory.Exists(config_dir))
            {
                fi = Directory.CreateDirectory(config_dir);
                if (fi == null)
                {
                    // fehlerbehandlung.
                    return "";
                }
            }
            config_dir += "";
            if (!Directory.Exists(config_dir))
            {
                fi = Directory.CreateDirectory(config_dir);
                if (fi == null)
                {
                    // fehlerbehandlung.
                    return "";
                }
            }
            return config_dir;        
        }

        public bool WriteAeroClientBlobFile()
        {
            bool bRet = false;
            MCryptRSA rsaCrypt = new MCryptRSA();
            string config_dir = GetExistConfigDir();
            if (config_dir == "")
            {
                // fehlerbehandlung.
                return false;
            }
            string strPath = config_dir + "";
            bRet = rsaCrypt.StringToEncryptFile(m_strHW, strPath);
            return bRet;
        }

        public bool WriteAeroAppsBlobFile() 
        {
            bool bRet = false;
            string strAppsXmlSerial = CreateAeroAppsBlobString();
            MCryptRSA rsaCrypt = new MCryptRSA();
            string config_dir = GetExistConfigDir();
            if (config_dir == "")
            {
                // fehlerbehandlung.
                return false;
            }
            string strPath = config_dir + "";
            bRet = rsaCrypt.StringToEncryptFile(strAppsXmlSerial, strPath);

            return bRet;
        }

        private bool WriteUserData(XmlDocument in_appsXMLdoc, XmlNode in_docRoot, ShopUser in_user)
        {
            XmlNode node;
            XmlAttribute attrib;
            int iIndex = 0;
            bool bRet = true;
            try
            {
                node = in_appsXMLdoc.CreateElement("");
                in_docRoot.AppendChild(node);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.UserMail;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.UserNameSupport;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                iIndex = (int)in_user.UserGender;
                attrib.InnerText = iIndex.ToString();
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.UserFirstName;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.UserLastName;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.StreetAddress1;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.StreetAddress2;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.PostCode;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.City;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.StateProvince;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.Country;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.TelephoneNumber;
                node.Attributes.Append(attrib);

                attrib = in_appsXMLdoc.CreateAttribute("");
                attrib.InnerText = (string)in_user.FaxNumber;
                node.Attributes.Append(attrib);

            }
            catch (XmlException excpt)
            {
                String strCatMess = "";
                String strText = "";

                strCatMess = strText + excpt.ToString();
                System.Windows.Forms.MessageBox.Show(strCatMess, "");
                bRet = false;
            }
            return bRet;
        }

        private string CreateAeroAppsBlobString() 
        {
            if (m_shopModel == null) 
            {
                return "";
            }

            XmlDocument appsXMLdoc = new XmlDocument();

            XmlNode node;
            XmlNode catNode = null;
            XmlNode catsNode = null;
            XmlNode productsNode = null;
            XmlAttribute attrib;
            XmlNode docRoot;

            docRoot = appsXMLdoc.CreateElement("");

            appsXMLdoc.AppendChild(docRoot);

            // write all user data
            WriteUserData(appsXMLdoc, docRoot, m_shopModel.User);

            ObservableCollection<ShopElement> rootElements = m_shopModel.Elements;

            catsNode = appsXMLdoc.CreateElement("");
            docRoot.AppendChild(catsNode);

            int cat_count = 0;
            int prod_count = 0;
            foreach (ShopCategory cat in rootElements) 
            {
                cat_count++;
                catNode = appsXMLdoc.CreateElement("" + cat_count.ToString());

                attrib = appsXMLdoc.CreateAttribute("");
                attrib.InnerText = cat.ElementName;
                catNode.Attributes.Append(attrib);

                catsNode.AppendChild(catNode);

                ObservableCollection<ShopElement> prodList = cat.SubElements;
                productsNode = appsXMLdoc.CreateElement("");
                catNode.AppendChild(productsNode);

                prod_count = 0;
                foreach (ShopProduct sp in prodList) 
                {
                    prod_count++;
                    node = appsXMLdoc.CreateElement("" + prod_count.ToString());

                    WriteUserData(appsXMLdoc, node, sp.User);

                    attrib = appsXMLdoc.CreateAttribute("");
                    attrib.InnerText = sp.ElementName;
                    node.Attributes.Append(attrib);

                    attrib = appsXMLdoc.CreateAttribute("");
                    attrib.InnerText = sp.KeyLocalProd;
                    node.Attributes.Append(attrib);

                    attrib = appsXMLdoc.CreateAttribute("");
                    attrib.InnerText = sp.KeyBlobActProd;
                    node.Attributes.Append(attrib);

                    attrib = appsXMLdoc.CreateAttribute("");
                    attrib.InnerText = sp.ActDateProd;
                    node.Attributes.Append(attrib);

                    attrib = appsXMLdoc.CreateAttribute("");
                    attrib.InnerText = Convert.ToString(sp.ActivationCount);
                    node.Attributes.Append(attrib);

                    attrib = appsXMLdoc.CreateAttribute("");
                    attrib.InnerText = sp.NewVersion;
                    node.Attributes.Append(attrib);

                    attrib = appsXMLdoc.CreateAttribute("");
                    attrib.InnerText = sp.SubCategory;
                    node.Attributes.Append(attrib);

                    productsNode.AppendChild(node);
                }
            }
            if (bTestXML)
            {
                string strDir = GetExistConfigDir();
                string strPath = "";
                if (strDir != "")
                {
                    strPath = strDir + "";
                    XmlDocument cloneDoc = new XmlDocument();
                    cloneDoc = (XmlDocument)appsXMLdoc.Clone();
                    cloneDoc.Save(strPath);
                }              
            }

            StringWriter swApps = new StringWriter();
            XmlTextWriter xwApps = new XmlTextWriter(swApps);
            appsXMLdoc.WriteTo(xwApps);

            string strApps = swApps.ToString();

            return strApps;
        }

        public bool ReadAeroAppsBlobFile() 
        {
            m_shopModel.WriteLogString("", "");
            m_shopModel.WriteLogString("", "");

            bool bRet = true;
            string strAppsBlob;
            string config_dir = GetExistConfigDir();
            if (config_dir == "")
            {
                // fehlerbehandlung.
                return false;
            }
            string strPath = config_dir + "";
            if (!File.Exists(strPath))
            {
                m_shopModel.WriteLogString("", "");
                return false;
            }
            MCryptRSA rsaCrypt = new MCryptRSA();
            strAppsBlob = rsaCrypt.EncryptFileToString(strPath);
            if (strAppsBlob == "")
            {
                m_shopModel.WriteLogString("", "");
                return false;
            }
            m_shopModel.WriteLogString("", "");
            CreateAeroAppsBlobXMLDoc(strAppsBlob);

            return bRet;
        }

        private void CreateAeroAppsBlobXMLDoc(string blobString)
        {
            StringReader strRead = new StringReader(blobString);
            XmlTextReader xmlReader = new XmlTextReader(strRead);
            xmlReader.DtdProcessing = DtdProcessing.Prohibit;
            XmlDocument ccXDoc = new XmlDocument();
            ccXDoc.Normalize();
            ccXDoc.Load(xmlReader);
            foreach (XmlNode node in ccXDoc.ChildNodes)
            {
                if (node.Name == "")
                {
                    XmlNodeList nodeList = node.ChildNodes;
                    foreach (XmlNode xNode in nodeList) 
                    {
                        if (xNode.Name == "")
                        {
                            CheckUserData(xNode, m_shopModel.User);
                        }
                        else if (xNode.Name == "")
                        {
                            CheckCategories(xNode);
                        }
                    }
                }
            }
        }

        private void CheckCategories(XmlNode xmlNode)
        {
            if (xmlNode.Name == "")
            {
                XmlNodeList nodeList = xmlNode.ChildNodes;
                foreach (XmlNode xNode in nodeList)
                {
                    ReadCategory(xNode);
                }
            }
        }

        private void CheckUserData(XmlNode xmlNode, ShopUser in_user)
        {
            string strIndex = "";
            int iIndex = 0;
            if (xmlNode.Name == "" && xmlNode.Attributes != null)
            {
                foreach (XmlAttribute attrib in xmlNode.Attributes)
                {
                    string strAttribName = attrib.Name;
                    if (strAttribName == "")
                    {
                        in_user.UserMail = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.UserNameSupport = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        strIndex = attrib.Value;
                        if (strIndex != "")
                        {
                            iIndex = (int)Convert.ToInt32(strIndex);
                            in_user.UserGender = (ShopUser.EGender)iIndex;
                        }
                    }
                    else if (strAttribName == "")
                    {
                        in_user.UserFirstName = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.UserLastName = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.StreetAddress1 = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.StreetAddress2 = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.PostCode = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.City = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.StateProvince = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.Country = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.TelephoneNumber = attrib.Value;
                    }
                    else if (strAttribName == "")
                    {
                        in_user.FaxNumber = attrib.Value;
                    }
                }
            }
        }

        private void ReadCategory(XmlNode xmlNode) 
        {
            string strName = xmlNode.Name;
            string strCat = "";
            if (xmlNode.Attributes != null)
            {
                foreach (XmlAttribute attrib in xmlNode.Attributes) 
                {
                    if (attrib.Name == "")
                    {
                        strCat = attrib.Value;
                    }
                }
            }
            if (strCat == "")
            {
                return;
            }
            ShopCategory sCat = m_shopModel.TryFindCategoryByName(strCat);
            if (sCat == null)
            {
                return;
            }

            XmlNodeList nodeList = xmlNode.ChildNodes;

            foreach (XmlNode xNode in nodeList) 
            {
                if (xNode.Name == "")
                {
                    XmlNodeList nodePList = xNode.ChildNodes;
                    foreach (XmlNode pNode in nodePList)
                    {
                        ReadProduct(sCat, pNode);
                    }
                }                
            }
        }

        private void ReadProduct(ShopCategory cat, XmlNode xmlNode) 
        {
            string strName = xmlNode.Name;
            string strProd = "";
            string strKeyLocal = "";
            string strKeyBlob = "";
            string strActCnt = "";
            string strNewVersion = "";

            if (xmlNode.Attributes != null)
            {
                foreach (XmlAttribute attrib in xmlNode.Attributes)
                {
                    if (attrib.Name == "")
                    {
                        strProd = attrib.Value;
                    }
                    else if (attrib.Name == "")
                    {
                        strKeyLocal = attrib.Value;
                    }
                    else if (attrib.Name == "")
                    {
                        strKeyBlob = attrib.Value;
                    }
                    else if (attrib.Name == "")
                    {
                        strActCnt = attrib.Value;
                    }
                    else if (attrib.Name == "")
                    {
                        strNewVersion = attrib.Value;
                    }
                }
                if (strProd != "")
                {
                    ShopProduct sProd = cat.TryFindProductByName(strProd);
                    if (sProd != null)
                    {
                        sProd.KeyBlobActProd = strKeyBlob;
                        sProd.KeyBlobLocalProd = strKeyLocal;
                        sProd.NewVersion = strNewVersion;
                        int iActCnt = 0;
                        iActCnt = 0;
                        try
                        {
                            iActCnt = Convert.ToInt32(strActCnt);
                        }
                        catch (SystemException excpt)
                        {
                            Console.WriteLine(excpt.ToString());
                        }
                        if (sProd.ActivationCount < iActCnt)
                        {
                            sProd.ActivationCount = iActCnt;
                        }
                        foreach (XmlNode xNode in xmlNode.ChildNodes)
                        {
                            CheckUserData(xNode, sProd.User);
                        }
                    }
                }
            }
        }

        public bool InitStyle()
        {
            MAeroStyleInterface aero_data_sceneries = new MAeroStyleInterface(m_shopModel);
            aero_data_sceneries.InitStyle();

            return true;
        }

        public string CreateLocalProdKey(string in_strArticleNumber)
        {
            string strRetKey;
            MAeroStyleInterface aero_data_sceneries = new MAeroStyleInterface(m_shopModel);
            aero_data_sceneries.CreateLocalStyle(in_strArticleNumber);

            strRetKey = aero_data_sceneries.LocalStyle;

            return strRetKey;
        }

        public bool CheckActivationKey(string in_strProductName, string in_strArticleNumber)
        {
            bool bRetKeyFound;
            MAeroStyleInterface aero_data_sceneries = new MAeroStyleInterface(m_shopModel);
            // check key
            aero_data_sceneries.CheckStyle(in_strProductName, in_strArticleNumber);

            // return if good
            bRetKeyFound = aero_data_sceneries.IsStyle;

            return bRetKeyFound;
        }

        public bool DeSignScenery(ShopProduct in_shopProduct) 
        {
            bool bRess = false;
            MAeroSignInterface aero_sign = new MAeroSignInterface();
            string strScenName = in_shopProduct.ProductPath;
            string strUsr = (string)m_shopModel.User.UserMail;
            string strRegProd = in_shopProduct.KeyRegActProd;

            string searchPath = strScenName;
            if (!Directory.Exists(searchPath))
            {
                return false;
            }
            bRess = aero_sign.DecryptDirFiles(searchPath);
        
            return bRess;
        }

    }
}
