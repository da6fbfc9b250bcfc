using System;

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using aeroWeb;

namespace garneRix.DataModel
{
    public class ShopUser: INotifyPropertyChanged
    {
        // Kundendaten
        protected string m_userMail = "";
        protected bool m_bMailMandat = false;

        // Kundendaten
        protected string m_userNameSupport = "";

        // Anrede
        public enum EGender
        {
            Undef, Male, Female,
            NONE = Undef, MALE = Male, FEMALE = Female, GENDER_CLOSED
        };
        protected EGender m_userGender = EGender.Undef;
        protected bool m_bGenderMandat = false;


        // Vorname
        protected string m_userFirstName = "";
        protected bool m_bFirstNameMandat = false;

        // Nachname
        protected string m_userLastName = "";
        protected bool m_bLastNameMandat = false;

        // Street address 1
        protected string m_userStreetAddress1 = "";
        protected bool m_bStreetAddress1Mandat = false;

        // Street address 2
        protected string m_userStreetAddress2 = "";
        protected bool m_bStreetAddress2Mandat = false;

        // Post code
        protected string m_userPostCode = "";
        protected bool m_bPostCodeMandat = false;

        // City
        protected string m_userCity = "";
        protected bool m_bCityMandat = false;

        // State/province
        protected string m_userStateProvince = "";
        protected bool m_bStateProvinceMandat = false;

        // Country
        protected string m_userCountry = "";
        protected bool m_bCountryMandat = false;

        // Telephone number
        protected string m_userTelephoneNumber = "";
        protected bool m_bTelephoneNumberMandat = false;

        // Fax number
        protected string m_userFaxNumber = "";
        protected bool m_bFaxNumberMandat = false;

        // Password
        protected string m_userPassword = "";
        protected System.Windows.Visibility m_bPasswordMandat = Visibility.Hidden;

        public void Init()
        {
            IsMailMandat = SActivationData.IsMailMandat;

            IsGenderMandat = SActivationData.IsGenderMandat;
            IsFirstNameMandat = SActivationData.IsFirstNameMandat;
            IsLastNameMandat = SActivationData.IsLastNameMandat;
            IsStreetAddress1Mandat = SActivationData.IsStreetAddress1Mandat;
            IsStreetAddress2Mandat = SActivationData.IsStreetAddress2Mandat;
            IsPostCodeMandat = SActivationData.IsPostCodeMandat;
            IsStateProvinceMandat = SActivationData.IsStateProvinceMandat;
            IsCityMandat = SActivationData.IsCityMandat;
            IsCountryMandat = SActivationData.IsCountryMandat;
            IsTelephoneNumberMandat = SActivationData.IsTelephoneNumberMandat;
            IsFaxNumberMandat = SActivationData.IsFaxNumberMandat;
        }

        //==============================================================
        //  INotifyPropertyChanged Members

        // Create the OnPropertyChanged method to raise the event
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        //===============================================================

        #region Public Properties
        public event PropertyChangedEventHandler PropertyChanged;

        public string UserMail
        {
            get { return m_userMail; }
            set
            {
                m_userMail = value.Trim();
                OnPropertyChanged("UserMail");
                OnPropertyChanged("UserMailBV");
            }
        }

        public string UserNameSupport
        {
            get { return m_userNameSupport; }
            set
            {
                m_userNameSupport = value.Trim();
                OnPropertyChanged("UserNameSupport");
            }
        }

        public bool IsMailMandat
        {
            get { return m_bMailMandat; }
            set
            {
                m_bMailMandat = value;
                OnPropertyChanged("IsMailMandat");
            }
        }

        public Visibility VisibleMail
        {
            get { if (IsMailMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility UserMailBV
        {
            get
            {
                string[] tmp;
                tmp = UserMail.Split('@');
                if (UserMail == "" || tmp.Length != 2)
                {
                    if (IsMailMandat)
                        return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }


        public EGender UserGender
        {
            get { return m_userGender; }
            set
            {
                m_userGender = value;
                OnPropertyChanged("UserGender");
                OnPropertyChanged("UserGenderBV");
            }
        }

        public string UserGenderString
        {
            get
            {
                string strApp = "";
                if (UserGender == EGender.Male)
                    strApp = "Männlich";
                else if (UserGender == EGender.Female)
                    strApp = "Weiblich";

                return strApp;
            }
        }


        public bool IsGenderMandat
        {
            get { return m_bGenderMandat; }
            set
            {
                m_bGenderMandat = value;
                OnPropertyChanged("IsGenderMandat");
            }
        }

        public Visibility VisibleGender
        {
            get { if (IsGenderMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility UserGenderBV
        {
            get
            {
                if (UserGender == EGender.Undef)
                    if (IsGenderMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string UserFirstName
        {
            get { return m_userFirstName; }
            set
            {
                m_userFirstName = value.Trim();
                OnPropertyChanged("UserFirstName");
                OnPropertyChanged("UserFirstNameBV");
            }
        }

        public bool IsFirstNameMandat
        {
            get { return m_bFirstNameMandat; }
            set
            {
                m_bFirstNameMandat = value;
                OnPropertyChanged("IsFirstNameMandat");
            }
        }

        public Visibility VisibleFirstName
        {
            get { if (IsFirstNameMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility UserFirstNameBV
        {
            get
            {
                if (UserFirstName == "")
                    if (IsFirstNameMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string UserLastName
        {
            get { return m_userLastName; }
            set
            {
                m_userLastName = value.Trim();
                OnPropertyChanged("UserLastName");
                OnPropertyChanged("UserLastNameBV");
            }
        }

        public bool IsLastNameMandat
        {
            get { return m_bLastNameMandat; }
            set
            {
                m_bLastNameMandat = value;
                OnPropertyChanged("IsLastNameMandat");
            }
        }

        public Visibility VisibleLastName
        {
            get { if (IsLastNameMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility UserLastNameBV
        {
            get
            {
                if (UserLastName == "")
                    if (IsLastNameMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }


        public string StreetAddress1
        {
            get { return m_userStreetAddress1; }
            set
            {
                m_userStreetAddress1 = value.Trim();
                OnPropertyChanged("StreetAddress1");
                OnPropertyChanged("StreetAddress1BV");
            }
        }

        public bool IsStreetAddress1Mandat
        {
            get { return m_bStreetAddress1Mandat; }
            set
            {
                m_bStreetAddress1Mandat = value;
                OnPropertyChanged("IsStreetAddress1Mandat");
            }
        }

        public Visibility VisibleStreetAddress1
        {
            get { if (IsStreetAddress1Mandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility StreetAddress1BV
        {
            get
            {
                if (StreetAddress1 == "")
                    if (IsStreetAddress1Mandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string StreetAddress2
        {
            get { return m_userStreetAddress2; }
            set
            {
                m_userStreetAddress2 = value.Trim();
                OnPropertyChanged("StreetAddress2");
                OnPropertyChanged("StreetAddress2BV");
            }
        }

        public bool IsStreetAddress2Mandat
        {
            get { return m_bStreetAddress2Mandat; }
            set
            {
                m_bStreetAddress2Mandat = value;
                OnPropertyChanged("IsStreetAddress2Mandat");
            }
        }

        public Visibility VisibleStreetAddress2
        {
            get { if (IsStreetAddress2Mandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility StreetAddress2BV
        {
            get
            {
                if (StreetAddress2 == "")
                    if (IsStreetAddress2Mandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string PostCode
        {
            get { return m_userPostCode; }
            set
            {
                m_userPostCode = value.Trim();
                OnPropertyChanged("PostCode");
                OnPropertyChanged("PostCodeBV");
            }
        }

        public bool IsPostCodeMandat
        {
            get { return m_bPostCodeMandat; }
            set
            {
                m_bPostCodeMandat = value;
                OnPropertyChanged("IsPostCodeMandat");
            }
        }

        public Visibility VisiblePostCode
        {
            get { if (IsPostCodeMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility PostCodeBV
        {
            get
            {
                if (PostCode == "")
                    if (IsPostCodeMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string City
        {
            get { return m_userCity; }
            set
            {
                m_userCity = value.Trim();
                OnPropertyChanged("City");
                OnPropertyChanged("CityBV");
            }
        }

        public bool IsCityMandat
        {
            get { return m_bCityMandat; }
            set
            {
                m_bCityMandat = value;
                OnPropertyChanged("IsCityMandat");
            }
        }

        public Visibility VisibleCity
        {
            get { if (IsCityMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility CityBV
        {
            get
            {
                if (City == "")
                    if (IsCityMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string StateProvince
        {
            get { return m_userStateProvince; }
            set
            {
                m_userStateProvince = value.Trim();
                OnPropertyChanged("StateProvince");
                OnPropertyChanged("StateProvinceBV");
            }
        }

        public bool IsStateProvinceMandat
        {
            get { return m_bStateProvinceMandat; }
            set
            {
                m_bStateProvinceMandat = value;
                OnPropertyChanged("IsStateProvinceMandat");
            }
        }

        public Visibility VisibleStateProvince
        {
            get { if (IsStateProvinceMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility StateProvinceBV
        {
            get
            {
                if (StateProvince == "")
                    if (IsStateProvinceMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string Country
        {
            get { return m_userCountry; }
            set
            {
                m_userCountry = value.Trim();
                OnPropertyChanged("Country");
                OnPropertyChanged("CountryBV");
            }
        }

        public bool IsCountryMandat
        {
            get { return m_bCountryMandat; }
            set
            {
                m_bCountryMandat = value;
                OnPropertyChanged("IsCountryMandat");
            }
        }

        public Visibility VisibleCountry
        {
            get { if (IsCountryMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility CountryBV
        {
            get
            {
                if (Country == "")
                    if (IsCountryMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string TelephoneNumber
        {
            get { return m_userTelephoneNumber; }
            set
            {
                m_userTelephoneNumber = value.Trim();
                OnPropertyChanged("TelephoneNumber");
                OnPropertyChanged("TelephoneNumberBV");
            }
        }

        public bool IsTelephoneNumberMandat
        {
            get { return m_bTelephoneNumberMandat; }
            set
            {
                m_bTelephoneNumberMandat = value;
                OnPropertyChanged("IsTelephoneNumberMandat");
            }
        }

        public Visibility VisibleTelephoneNumber
        {
            get { if (IsTelephoneNumberMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility TelephoneNumberBV
        {
            get
            {
                if (TelephoneNumber == "")
                    if (IsTelephoneNumberMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string FaxNumber
        {
            get { return m_userFaxNumber; }
            set
            {
                m_userFaxNumber = value.Trim();
                OnPropertyChanged("FaxNumber");
                OnPropertyChanged("FaxNumberBV");
            }
        }

        public bool IsFaxNumberMandat
        {
            get { return m_bFaxNumberMandat; }
            set
            {
                m_bFaxNumberMandat = value;
                OnPropertyChanged("IsFaxNumberMandat");
            }
        }

        public Visibility VisibleFaxNumber
        {
            get { if (IsFaxNumberMandat) return Visibility.Visible; else return Visibility.Hidden; }
        }
        public Visibility FaxNumberBV
        {
            get
            {
                if (FaxNumber == "")
                    if (IsFaxNumberMandat)
                        return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public string UserPassword
        {
            get { return m_userPassword; }
            set
            {
                m_userPassword = value.Trim();
                OnPropertyChanged("UserPassword");
            }
        }
 
        public Visibility IsPasswordMandat
        {
            get { return m_bPasswordMandat; }
            set
            {
                m_bPasswordMandat = value;
                OnPropertyChanged("IsPasswordMandat");
            }
        }

        #endregion Public Properties



        #region Interne Funktionen

        private string MLTranslateString(string in_strID)
        {
            return aeroLang.MultiLanguageProvider.Instance.GetValue("aeroWeb", in_strID);
        }
        #endregion Interne Funktionen


        public string GetLongUserDataString()
        {
            string strOutString = "";
            string strLine = "";
            string strLabel = "";
            string strValue = "";

            strLine = GetShortUserDataString();
            strOutString += strLine;

            // Gender
            {
                strLabel = MLTranslateString("ID_REG_MM_GENDER");
                if (UserGender == EGender.Female)
                    strValue = MLTranslateString("ID_REG_MM_GENDER_FEMALE");
                else if (UserGender == EGender.Male)
                    strValue = MLTranslateString("ID_REG_MM_GENDER_MALE");
                else
                    strValue = "";
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }

            // First Name
            {
                strLabel = MLTranslateString("ID_REG_MM_FIRSTNAME");
                strValue = UserFirstName;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Last Name
            {
                strLabel = MLTranslateString("ID_REG_MM_LASTNAME");
                strValue = UserLastName;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Street address 1
            {
                strLabel = MLTranslateString("ID_REG_MM_STREETADDRESS1");
                strValue = StreetAddress1;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Street address 2
            {
                strLabel = MLTranslateString("ID_REG_MM_STREETADDRESS2");
                strValue = StreetAddress2;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // PostCode
            {
                strLabel = MLTranslateString("ID_REG_MM_POSTCODE");
                strValue = PostCode;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // City
            {
                strLabel = MLTranslateString("ID_REG_MM_CITY");
                strValue = City;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // State Province
            {
                strLabel = MLTranslateString("ID_REG_MM_STATEPROVINCE");
                strValue = StateProvince;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Country
            {
                strLabel = MLTranslateString("ID_REG_MM_COUNTRY");
                strValue = Country;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Telephone Number
            {
                strLabel = MLTranslateString("ID_REG_MM_TELEPHONENUMBER");
                strValue = TelephoneNumber;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Fax Number
            {
                strLabel = MLTranslateString("ID_REG_MM_FAXNUMBER");
                strValue = FaxNumber;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            return strOutString;
        }

        public string GetShortUserDataString()
        {
            string strOutString = "";
            string strLine = "";
            string strLabel = "";
            string strValue = "";

            // Mail
            {
                strLabel = "EMail";
                strValue = UserMail;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }

            return strOutString;
        }

        public string GetShortActDataString()
        {
            string strOutString = "";
            string strLine = "";
            strLine = "\"" + UserMail + "\"";
            strOutString += strLine;
            return strOutString;
        }

        public string GetLongActDataString()
        {
            string strOutString = "";
            string strLine = "";
            string strLabel = "";
            string strValue = "";

            strLine = GetShortActDataString();
            strOutString += strLine;


            // Gender
            {
                strLabel = "";
                strValue = UserGenderString;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }

            // First Name
            {
                strLabel = "";
                strValue = UserFirstName;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Last Name
            {
                strLabel = "";
                strValue = UserLastName;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Street address 1
            {
                strLabel = "";
                strValue = StreetAddress1;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Street address 2
            {
                strLabel = "";
                strValue = StreetAddress2;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // PostCode
            {
                strLabel = "";
                strValue = PostCode;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // City
            {
                strLabel = "";
                strValue = City;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // State Province
            {
                strLabel = "";
                strValue = StateProvince;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Country
            {
                strLabel = "";
                strValue = Country;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }


            // Telephone Number
            {
                strLabel = "";
                strValue = TelephoneNumber;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }

            // Fax Number
            {
                strLabel = "";
                strValue = FaxNumber;
                strLine = strLabel + "!" + strValue + "";
                strOutString += strLine;
            }



            return strOutString;
        }
    }


}
