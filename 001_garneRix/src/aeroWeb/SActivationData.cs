/*
 * Carries the product and user fields of one activation or removal request as plain strings. Each
 * field starts as "" so an unfilled one is empty rather than null. The Is...Mandat flags are
 * static, so one setting holds for every instance in the process.
 */
namespace aeroWeb
{
    /// <summary>
    /// The product and user data of one activation or removal request, as the activation dialogs
    /// fill it for CallWebReg. The Is...Mandat flags say which user fields ShopUser requires.
    /// </summary>
    public class SActivationData
    {
        /// <summary>
        /// By default the mail address, gender, both names, the first street line, post code, city
        /// and country are required. The second street line, state or province, telephone and fax
        /// are optional.
        /// </summary>
        public static bool IsMailMandat = true;
        public static bool IsGenderMandat = true;
        public static bool IsFirstNameMandat = true;
        public static bool IsLastNameMandat = true;
        public static bool IsStreetAddress1Mandat = true;
        public static bool IsStreetAddress2Mandat = false;
        public static bool IsPostCodeMandat = true;
        public static bool IsStateProvinceMandat = false;
        public static bool IsCityMandat = true;
        public static bool IsCountryMandat = true;
        public static bool IsTelephoneNumberMandat = false;
        public static bool IsFaxNumberMandat = false;

        public string UserRegData = "";
        public string SerialNumber = "";
        public string ProductName = "";
        public string LocProdKey = "";
        public string ArticleNumber = "";
        public string Release = "";
        public string SubCategory = "";
        public string ActivationKey = "";
        public string EmailAddress = "";
        public string Gender = "";
        public string FirstName = "";
        public string LastName = "";
        public string StreetAddress1 = "";
        public string StreetAddress2 = "";
        public string PostCode = "";
        public string City = "";
        public string StateProvince = "";
        public string Country = "";
        public string TelephoneNumber = "";
        public string FaxNumber = "";
    }
}
