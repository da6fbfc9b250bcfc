/*
 * Parses one line of a product version list into an article number and up to three version
 * strings. The constructor splits the line at "-", taking part 0 as the article number and part 1
 * as a comma-separated list. Each list entry goes to the FS9, FSX or undefined slot according to
 * its "fs9:" or "fsx:" tag. CutVersion keeps only the leading run of digits and dots from each
 * entry. A line without "-" leaves every field empty.
 */
using System;

namespace garneRix.DataModel
{
	/// <summary>
	/// Model class for file Product_Version_Update.txt, entries separated by "-",...
	/// description, version
	/// 
	/// For example
	/// 1059-10.0.1281.0,fs9:9.1.00.0699,fsx:SP1
	/// 1060-1.0.0.3,fs9:8.0.889
	/// 1061-1.0.0.3
	/// 
	/// </summary>
	public class ProductVersionUpdate
	{
        #region private variables

        private string m_strArticleNumber = "";
        private string m_strFS9Version = "";
        private string m_strFSXVersion = "";
        private string m_strUndefVersion = "";

        #endregion


        #region accessors

        public string ArticleNumber
        {
            get { return m_strArticleNumber; }
        }
            

        public string FS9Version
        {
            get { return m_strFS9Version; }
        }


        public string FSXVersion
        {
            get { return m_strFSXVersion; }
        }
  

        public string UndefVersion
        {
            get { return m_strUndefVersion; }
        }
            
        #endregion


        #region constructors

        /// <summary>
        /// Initializing the model information
        /// </summary>
        /// <param name="in_strLine">One line of the information file "Product_Version_Update.txt"
        /// e.g.
        /// 1059-10.0.1281.0,fs9:9.1.00.0699,fsx:SP1
        /// </param>
        public ProductVersionUpdate(string in_strLine)
        {
            string strProductDescription = in_strLine;
            string[] strLineElements = new string[] { "" };
            string strBigString = "";
            string[] strVersionElements = new string[] { "" };
            string strString1 = "";
            string strString2 = "";

            // Splits at every "-", so only elements 0 and 1 are used and any text after a second
            // "-" is dropped.
            strLineElements = strProductDescription.Split("-".ToCharArray());

            if (strLineElements.Length > 1)
            {
                m_strArticleNumber = strLineElements[0];

                strBigString = strLineElements[1];
                strVersionElements = strBigString.Split(",".ToCharArray());
                if (strVersionElements.Length == 1)
                {
                    m_strUndefVersion = CutVersion(strBigString);
                    return;
                }
                // Only the first three entries are looked at, and a later untagged entry
                // overwrites an earlier one. For "1059-10.0.1281.0,fs9:9.1.00.0699,fsx:SP1" this
                // gives undefined "10.0.1281.0", FS9 "9.1.00.0699" and FSX "", since "SP1" holds
                // no version.
                if (strVersionElements.Length >= 2)
                {
                    strString1 = strVersionElements[0];
                    CheckFSVersion(strString1);

                    strString2 = strVersionElements[1];
                    CheckFSVersion(strString2);

                    if (strVersionElements.Length > 2)
                        CheckFSVersion(strVersionElements[2]);
                }            
            }
        }

        #endregion


        #region member functions

        private void CheckFSVersion(string in_string)
        {
            // The tag can sit anywhere in the entry and is case-sensitive, so "FS9:" lands in
            // UndefVersion.
            if (in_string.IndexOf("fs9:") != -1)
                m_strFS9Version = CutVersion(in_string);
            else if (in_string.IndexOf("fsx:") != -1)
                m_strFSXVersion = CutVersion(in_string);
            else
                m_strUndefVersion = CutVersion(in_string);
        }

        private static bool CheckCharVersionNumber(char in_cZeichen)
        {

            bool blnCheckCharVersionNumber = false;

            if ((in_cZeichen >= '0' && in_cZeichen <= '9') || (in_cZeichen == '.'))
            {
                blnCheckCharVersionNumber = true;
            }

            return blnCheckCharVersionNumber;

        }

        /// <summary>
        /// A digit or dot is kept only if no other character has come since the last space or
        /// colon. The first space after kept characters ends the scan. "fs9:9.1" gives "9.1",
        /// because the 9 in "fs9" follows letters, and "v1.2" gives "".
        /// </summary>
        public static string CutVersion(string in_string)
        {
            char[] astrBigString = in_string.ToCharArray();
            string strCutVersion = "";
            bool blnFlag = false;
            bool blnFlag2 = false;
            string strAddWord = "";

            foreach (char element in astrBigString)
            {
                // A '(' ends the scan even before any digit, so "10.0 (SP1)" gives "10.0" and
                // "(1.0)" gives "".
                if ((element == ' ' && blnFlag != false) || element == '(')
                {
                    break;
                }
                else if (element == ' ' || element == ':')
                {
                    blnFlag2 = false;
                }
                else if (CheckCharVersionNumber(element) && blnFlag2 == false)
                {
                    blnFlag = true;
                    strCutVersion = strCutVersion + element;
                }
                else
                {
                    strAddWord = strAddWord + element;
                    blnFlag2 = true;
                }
            }
            return strCutVersion;
        }

        #endregion

    }
}
