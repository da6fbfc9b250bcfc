using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using aeroLang;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;

namespace garneRix.DataModel
{
    public class ShopElement : INotifyPropertyChanged, IEventListener
    {
	

        public ObservableCollection<ShopElement> subElements = new ObservableCollection<ShopElement>();
        protected ShopElement parentElement;

        protected string elementName = string.Empty;
        protected string elementType = string.Empty;        
        protected string elementIconPath = string.Empty;
        protected string elementImagePath = string.Empty;
        protected string elementForeground = "lightgray";
        protected string elementInfoText = string.Empty;
        protected string m_strLanguage = "de";
        private string m_strElementNewInfo = "";
        private string m_strElementNewInfoToolTip = "";
        List<ElementLanguageText> elementLanguageTexts;

        public void InitElementLanguageTexts(string in_strInfoText)
        {
            elementLanguageTexts = new List<ElementLanguageText>();

            string[] infoLang = in_strInfoText.Split('\n');
            foreach (string infoLangText in infoLang)
            {
                string[] testLangSplit = infoLangText.Split('\t');
                if (testLangSplit.Length == 2)
                {
                    ElementLanguageText lt = new ElementLanguageText();
                    lt.LanguageCode = testLangSplit[0];
                    lt.Value = testLangSplit[1];
                    elementLanguageTexts.Add(lt);
                }
            }

            UpdateElementInfoText();
        }

        private bool m_bFindAESTrafficFile = false;

        public bool IsFindAESTrafficFile
        {
            get { return m_bFindAESTrafficFile; }
            set
            {
                m_bFindAESTrafficFile = value;
                OnPropertyChanged("");
            }
        }

        private bool m_bFindProductInfos = false;

        public  bool IsFindProductInfos
        {
            get { return m_bFindProductInfos; }
            set { 
                m_bFindProductInfos = value;
                OnPropertyChanged("");
                OnPropertyChanged(""); 
            }        
        }        

        public string AESTrafficFileVisibility
        {
            get
            {
                if (IsFindAESTrafficFile == true)
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public int AESTrafficButHeight
        {
            get
            {
                if (IsFindAESTrafficFile == true)
                {
                    return 84;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int UpdateProductInfosButHeight
        {
            get
            {
                if (!IsFindProductInfos)
                {
                    return 140;
                }
                else
                {
                    return 0;
                }
            }

            set
            {
                OnPropertyChanged("UpdateProductInfosButHeight");
            }
        }

        
        bool m_bFindManualFile = false;
        public bool IsFindManualFile
        {
            get { return m_bFindManualFile; }
            set
            {
                m_bFindManualFile = value;
                OnPropertyChanged("");
            }
        }
		
        public string ElementNewInfo
        {
            get { return m_strElementNewInfo; }
            set
            {
                m_strElementNewInfo = value;
                OnPropertyChanged("");
            }
        }
        public string ElementNewInfoToolTip
        {
            get { return m_strElementNewInfoToolTip; }
            set
            {
                m_strElementNewInfoToolTip = value;
                OnPropertyChanged("");
            }
        }

        public void UpdateLanguage()
        {
            Language = MultiLanguageProvider.Instance.GetCurLangName();
        }

        public void UpdateElementInfoText()
        {
            string curLang = MultiLanguageProvider.Instance.GetCurLangName();
            string defLang = "de";
            string enLang = "en";
            string elementInfo = "";
            string defInfo = "";
            string enInfo = "";
        
            if (elementLanguageTexts != null )
            {
                foreach (ElementLanguageText t in elementLanguageTexts)
                {
                    if (t != null)
                    {
                        if (t.LanguageCode == curLang)
                        {
                            elementInfo = t.Value;
                        }
                        else if (t.LanguageCode == defLang)
                        {
                            defInfo = t.Value;
                        }
                        else if (t.LanguageCode == enLang)
                        {
                            enInfo = t.Value;
                        }
                    }
                }
                if (elementInfo != "")
                {
                    ElementInfoText = elementInfo;
                }
                else if (defInfo != "" )
                {
                    ElementInfoText = defInfo;
                }
                else
                {
                    ElementInfoText = enInfo;
                }
            }
        }
        
        public virtual void InformCultureChanged() 
        {
            try
            {
                TransElementName = "Element";

                UpdateLanguage();
                UpdateElementInfoText();

                OnPropertyChanged(""); 
            }
            catch (Exception e)
            {
                Console.WriteLine( "" + e.ToString());
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<ShopElement> SubElements
        {
            get { return subElements; }
        }

        public string ElementName
        {
            get { return elementName; }
            set
            {
                elementName = value;
                OnPropertyChanged("ElementName");
            }
        }

        public string TransElementName
        {
            get
            {
                string strReturn = MultiLanguageProvider.Instance.GetValue("InventarTexts", ElementName);
                if (strReturn != "" && strReturn != null && strReturn != "null")
                {
                    return strReturn;
                }
                else
                {
                    return ElementName;
                }
            }
            set
            {
                OnPropertyChanged("TransElementName");
            }
        }

        public string ElementType
        {
            get { return elementType; }
            set
            {
                elementType = value;
                OnPropertyChanged("ElementType");
            }
        }
        public string ElementForeground
        {
            get { return elementForeground; }
            set
            {
                elementForeground = value;
                OnPropertyChanged("ElementForeground");
            }
        }
        public string ElementFontSize
        {
            get 
            {
                string strSize = "16";
                if (ElementType == "input")
                {
                    strSize = "12";
                }
                return strSize; 
            }

            set
            {
                OnPropertyChanged("ElementFontSize");
            }
        }
        public string ElementInfoText
        {
            get { return elementInfoText; }
            set
            {
                elementInfoText = value;
                OnPropertyChanged("ElementInfoText");
            }
        }

        public string ElementIconPath
        {
            get { return elementIconPath; }
            set
            {
                elementIconPath = value;

                OnPropertyChanged("ElementIconPath");
            }
        }

        public string ElementImagePath
        {
            get { return elementImagePath; }
            set
            {
                elementImagePath = value;
                OnPropertyChanged("ElementImagePath");
				OnPropertyChanged("BmpElementImage");
            }
        }

        public void CreateBitmapImage()
        {
            m_bmpElementImage = null;
            try
            {
                if (elementImagePath != "")
                {
                    Uri uriElementImage = new Uri(elementImagePath);
                    m_bmpElementImage = new BitmapImage();
                    m_bmpElementImage.BeginInit();
                    m_bmpElementImage.CacheOption = BitmapCacheOption.OnLoad;
                    m_bmpElementImage.UriSource = uriElementImage;
                    m_bmpElementImage.EndInit();
                }
            }
            catch (Exception)
            {
                m_bmpElementImage = null;
            }
        }

        
		private BitmapImage m_bmpElementImage;
		
      
        public BitmapImage BmpElementImage
        {
            get
            {
                CreateBitmapImage();
                return m_bmpElementImage;
            }
        }

        public ShopElement ParentElement
        {
            get { return parentElement; }
            set
            {
                parentElement = value;
                OnPropertyChanged("ParentElement");
            }
        }

        public string Language
        {
            get { return m_strLanguage; }
            set
            {
                m_strLanguage = value;
                OnPropertyChanged("Language");
            }
        }

        public string SubElementList
        {
            get
            {
                string strReturn = "";
                string strElementName;
                foreach (ShopElement ele in subElements)
                {
                    strElementName = ele.ElementName;
                    strReturn += strElementName + "\n";
                }
                return strReturn;
            }
        }
                                                
        public bool FindSubElementList
        {
            get
            {
                if (subElements.Count > 0)
                    return true;
                else
                    return false;
            }

        }


        public string SubElementCountText
        {
            get
            {
                string strItem = "";
                if (subElements.Count == 1)
                {
                    strItem = MultiLanguageProvider.Instance.GetValue("InventarTexts", "INVENTAR_LISTELE_TYPITEM_ITEM");
                }
                else
                {
                    strItem = MultiLanguageProvider.Instance.GetValue("InventarTexts", "INVENTAR_LISTELE_TYPITEM_ITEMS");
                }
                return subElements.Count + ": " + strItem;
            }
        }

        public ShopElement() : this(null) { }
        public ShopElement(string elementName) : this(elementName, null) { }

        public ShopElement(string elementName, ShopElement parentElement)
        {
            this.elementName = elementName;
            this.parentElement = parentElement;
            MultiLanguageProvider.Instance.AddListener(this);
        }

        public override string ToString()
        {
            return elementType + ":" + elementName;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

   
}
