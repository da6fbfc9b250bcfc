/*
 * Bridges managed code to native signing, encryption and style-check libraries through P/Invoke,
 * and adds web download, version-check and string-decoding helpers plus shared data-model types.
 * Each native wrapper copies its string arguments into char arrays, fills a fixed-length
 * StringBuilder as the output buffer, calls the DLL and keeps only a boolean or string in its own
 * fields. WebTransfer keeps one download folder that InitTmpDownloadDir or InitForUpdateLauncher
 * must set before any download. CheckNewVersioNr downloads a version file through DownloadWebFile,
 * ReadNewVersionNr then parses and deletes it, and TryDownloadNewVersion builds on that number.
 * TextCodec.Decode turns encoded literals into the file names, extensions and messages used at run
 * time.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;    // für den StringBuilder
using System.Windows.Forms;

using garneRix.DataModel;

namespace garneRix
{
    /// <summary>
    /// Each public method wraps one native call and reports success by its own input checks; the
    /// DLL's integer result is discarded by every wrapper here.
    /// </summary>
    internal class MAeroSignInterface
	{

		//--- dll methods 
        [DllImport("aeroSign-dll.dll", EntryPoint = "ReadSignDirFiles", CharSet = CharSet.Ansi)]
		public static extern int ReadSignDirFilesDLL(char [] in_strTextureDirectory,
			StringBuilder out_strDummy,
			int in_nOutMaxLen,
			int in_nDeveloper);

		/// <summary>
		/// Argument order matters: SignDirFiles passes the email text second and the activation key
		/// third, so any change here must keep that order.
		/// </summary>
		[DllImport("aeroSign-dll.dll", EntryPoint = "SignDirFiles", CharSet = CharSet.Ansi)]
		public static extern int SignDirFilesDLL(char [] in_strTextureDirectory,
			char [] in_strEMail,
			char [] in_strActKey,
			StringBuilder out_strDummy,
			int in_nOutMaxLen,
			int in_nDeveloper);

		/// <summary>
		/// Per the parameter names, this and DecryptDirFilesDLL take a directory, an extension
		/// filter, a size limit, a remove-old flag, an output buffer with its length and an
		/// error-message flag.
		/// </summary>
		[DllImport("aeroSign-dll.dll", EntryPoint = "EncryptDirFiles", CharSet = CharSet.Ansi)]
		public static extern int EncryptDirFilesDLL(char [] in_strSceneryDirectory,
			char [] in_strFileExt,
			int in_nMaxSizeToEncrypt,
			int in_bRemoveOld,
			StringBuilder out_strDummy,
			int in_nOutMaxLen,
			int in_nShowErrMesg);

		[DllImport("aeroSign-dll.dll", EntryPoint = "DecryptDirFiles", CharSet = CharSet.Ansi)]
		public static extern int DecryptDirFilesDLL(char [] in_strSceneryDirectory,
			char [] in_strFileExt,
			int in_nMaxSizeToEncrypt,
			int in_bRemoveOld,
			StringBuilder out_strDummy,
			int in_nOutMaxLen,
			int in_nShowErrMesg);

		//--- member
		bool m_bSign = false;
		/// <summary>
		/// Passed as in_nMaxSizeToEncrypt to both the encrypt and the decrypt call, so changing it
		/// affects both directions alike.
		/// </summary>
		int m_nMaxSizeToEncrypt = 2000000;    // bis zu 2MB verschlüsseln

		
		//--- property
		public bool IsSign{
			get{
				return m_bSign;
			}
		}
	
		//--- methods
		public bool ReadSignDirFiles (string in_strTextureDirectory){
            // variablen initialisieren

            char[] cTextureDirectory = new char[1000];
            // ToCharArray replaces the preallocated array, so the array handed to the DLL is as
            // long as the input string, not 1000.
            cTextureDirectory = in_strTextureDirectory.ToCharArray();
            
            // The output buffer is 9 tab characters plus one NUL, exactly nOutMaxLen (10)
            // characters, matching the length passed to the DLL.
            int nOutMaxLen = 10;
            StringBuilder strDummy = new StringBuilder(nOutMaxLen);
            for (int i = 0; i < nOutMaxLen - 1; ++i) {
                strDummy.Append('\t');
            }
            //die letzte stelle muß 0 sein (wird glaub ich unbedingt vom compiler verlangt)
            strDummy.Append('\0');

            // SystemException also covers DllNotFoundException and EntryPointNotFoundException, so
            // a missing DLL or entry point does not escape this method.
            try {
               ReadSignDirFilesDLL(cTextureDirectory, strDummy, nOutMaxLen, 0);
            } catch (System.SystemException) {
            }

            return true; 
		}


	
		/// <summary>
		/// Returns false only when one of the three strings is empty; otherwise it returns true
		/// whatever the native call does.
		/// </summary>
		public bool SignDirFiles (string in_strTextureDirectory,
			string in_strEMail,
			string in_strActKey){
            // werte muß zu char converiert werden (char[])

            if (in_strTextureDirectory == "" || in_strEMail == "" || in_strActKey == "") return false;

            // variablen initialisieren

            char[] cTextureDirectory = new char[1000];
            cTextureDirectory = in_strTextureDirectory.ToCharArray();
            char[] cActKey = new char[300];
            // The array names are crossed: cActKey holds the email text and cEmail holds the key,
            // and the call passes cActKey then cEmail, so the email still reaches the DLL's email
            // parameter and the key its key parameter.
            cActKey = in_strEMail.ToCharArray();
            char[] cEmail = new char[300];
            cEmail = in_strActKey.ToCharArray();
            
            int nOutMaxLen = 10;
            StringBuilder strDummy = new StringBuilder(nOutMaxLen);
            for (int i = 0; i < nOutMaxLen - 1; ++i) {
                strDummy.Append('\t');
            }
            //die letzte stelle muß 0 sein (wird glaub ich unbedingt vom compiler verlangt)
            strDummy.Append('\0');

            try {
                SignDirFilesDLL(cTextureDirectory, cActKey, cEmail, strDummy, nOutMaxLen, 0);
            } catch (System.SystemException) {
            }

            return true; 
        }

		/// <summary>
		/// Returns false for a null directory or one equal to the encoded literal; every other
		/// input reaches the DLL and yields true.
		/// </summary>
		public bool EncryptDirFiles (string in_strSceneryDirectory){
			if((in_strSceneryDirectory == "*Ŧɺͼ") || in_strSceneryDirectory == null){
				return false;
			}

			//--- variablen initialisieren
			char[] cSceneryDirectory = new char[300];
			cSceneryDirectory = in_strSceneryDirectory.ToCharArray();

			// The extension filter is decoded at run time; DecryptDirFiles decodes the same
			// literal, so both directions act on the same file type.
			string strFileExt = TextCodec.Decode("+");
			char[] cFileExt = new char[300];
			cFileExt = strFileExt.ToCharArray();

			int nOutMaxLen = 10;
			StringBuilder strDummy = new StringBuilder(nOutMaxLen);
			for (int i = 0; i < nOutMaxLen - 1; ++i) {
				strDummy.Append('\t');
			}
			//die letzte stelle muß 0 sein (wird glaub ich unbedingt vom compiler verlangt)
			strDummy.Append('\0');

			try {
				// Per the parameter names, the remove-old flag and the error-message flag are both
				// fixed at 0 here.
				EncryptDirFilesDLL(cSceneryDirectory, cFileExt, m_nMaxSizeToEncrypt, 0, strDummy, nOutMaxLen, 0);
			} catch (System.SystemException ex) {
                ex.ToString();
			}

			return true; 
		}

		/// <summary>
		/// Same guard, extension and size limit as EncryptDirFiles; only the native entry point
		/// differs.
		/// </summary>
		public bool DecryptDirFiles (string in_strSceneryDirectory){
			if((in_strSceneryDirectory == "*Ŧɺͼ") || in_strSceneryDirectory == null){
				return false;
			}

			//--- variablen initialisieren
			char[] cSceneryDirectory = new char[300];
			cSceneryDirectory = in_strSceneryDirectory.ToCharArray();
			
			string strFileExt = TextCodec.Decode("+");
			char[] cFileExt = new char[300];
			cFileExt = strFileExt.ToCharArray();

			int nOutMaxLen = 10;
			StringBuilder strDummy = new StringBuilder(nOutMaxLen);
			for (int i = 0; i < nOutMaxLen - 1; ++i) {
				strDummy.Append('\t');
			}
			//die letzte stelle muß 0 sein (wird glaub ich unbedingt vom compiler verlangt)
			strDummy.Append('\0');

			try {
				DecryptDirFilesDLL(cSceneryDirectory, cFileExt, m_nMaxSizeToEncrypt, 0, strDummy, nOutMaxLen, 0);
			} catch (System.SystemException ex) {
				ex.ToString();
			}

			return true; 
		}
    }
}

namespace garneRix.DataModel
{
    /// <summary>
    /// A language code paired with its text.
    /// </summary>
    internal class ElementLanguageText {
        public string LanguageCode {get; set;}
        public string Value {get; set;}
    }
}
//**************************************************


namespace garneRix
{
    internal class MAeroStyleInterface
    {
        /// <summary>
        /// The constructor accepts null, but CreateLocalStyle logs through this model without a
        /// null check, so it must be non-null before that method is called.
        /// </summary>
        private ShopModel m_shopModel;

        // used dll's
        [DllImport("aeroStyle-dll.dll", EntryPoint = "CheckStyle", CharSet = CharSet.Ansi)]
        [STAThread]
        public static extern int CheckStyleDLL (char [] in_strProdName,
            char [] in_strArticleNumber,
            System.Text.StringBuilder out_strDummy,
            int in_nOutMaxLen,
            int in_nDeveloper);

        [DllImport("aeroStyle-dll.dll", EntryPoint = "ShowMyWindow", CharSet = CharSet.Ansi)]
        [STAThread]
        public static extern int ShowMyWindow (char [] in_strProdName,
            char [] in_strArticleNumber,
            System.Text.StringBuilder out_strDummy,
            int in_nDeveloper);

        [DllImport("aeroStyle-dll.dll", EntryPoint = "CreateLocalStyle", CharSet = CharSet.Ansi)]
        [STAThread]
        public static extern int CreateLocalStyleDLL (char [] in_strArticleNumber,
            System.Text.StringBuilder out_strLocalStyle,
            int in_nOutMaxLen);

        [DllImport("aeroStyle-dll.dll", EntryPoint = "Init", CharSet = CharSet.Ansi)]
        [STAThread]
        public static extern int InitDLL (char [] in_strTest);

        //--- members
        private bool m_bStyle = false;
        /// <summary>
        /// Starts empty and keeps its last value when CreateLocalStyle gets a null or empty article
        /// number.
        /// </summary>
        private string m_strLocalStyle = "";

        public MAeroStyleInterface (ShopModel in_shopModel) {
            m_shopModel = in_shopModel;
        }


        //--- properties
        public string LocalStyle{
            get{
                return m_strLocalStyle;
            }
        }

        public bool IsStyle {
            get {
                return m_bStyle;
            }
        }

        //--- methods
        // for fs product
        public bool CheckStyle (string in_strProdName, string in_strArticleNumber) {
            // null == "" is false, so null passes the first test and the explicit null check is
            // what stops ToCharArray on null; null or empty article numbers fall to the final
            // false.
            if (!(in_strArticleNumber == "") && (in_strArticleNumber != null) && (in_strArticleNumber != string.Empty)) {
                // variablen initialisieren
			    
                char [] cProdName = new char[50];
                cProdName = in_strProdName.ToCharArray ();
                char [] cArticleNumber = new char[50];
                cArticleNumber = in_strArticleNumber.ToCharArray ();
                int nOutMaxLen = 10;
                StringBuilder strDummy = new StringBuilder (nOutMaxLen);
                for (int i = 0; i < nOutMaxLen - 1; ++i) {
                    strDummy.Append (0x09);
                }
                //die letzte stelle muß 0 sein (wird glaub ich unbedingt vom compiler verlangt)
                strDummy.Append ('\0');
				
                // The native call may rewrite strDummy in place; only the buffer's content
                // afterwards decides the result, and nReturn is not consulted.
                int nReturn = CheckStyleDLL (cProdName, cArticleNumber, strDummy, nOutMaxLen, 1);
				
                // Success means the last four characters of the returned buffer are all carriage
                // returns (0x0D); for a 10-character buffer those are indices 9, 8, 7 and 6. A
                // buffer shorter than four characters falls through to false.
                nOutMaxLen = strDummy.Length;
                if (nOutMaxLen > 3) {
                    char a = strDummy[nOutMaxLen-1];
                    char b = strDummy[nOutMaxLen-2];
                    char c = strDummy[nOutMaxLen-3];
                    char d = strDummy[nOutMaxLen-4];
                    if (a == (char)0X0D && b == (char)0X0D && c == (char)0X0D && d == (char)0X0D) {
                        m_bStyle = true;
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            return false;
        }


        // für fs product
        // diese funktion muß vom kunden aufgerufen werden um ein prod auf gültigkeit zu prüfen
        public bool CheckStyle2 (string in_strProdName, string in_strArticleNumber) {
            //------------- CHECK STYLE !------------
            if (!(in_strArticleNumber == "") && (in_strArticleNumber != null) && (in_strArticleNumber != string.Empty)) {
                // variablen initialisieren

                char [] cProdName = new char[50];
                cProdName = in_strProdName.ToCharArray ();

                char [] cArticleNumber = new char[50];
                cArticleNumber = in_strArticleNumber.ToCharArray ();

                // random pos von ext nach aussen legen
                System.Random rnd = new System.Random();
                // Random.Next excludes its upper bound, so the buffer length is 10 to 49.
                int nOutMaxLen = (int)rnd.Next(10, 50);

                StringBuilder strMyStyleData = new StringBuilder (nOutMaxLen);
			
                // fülle strarray mit zufälligen daten
                for (int i = 0; i < nOutMaxLen - 1; ++i) {
                    // Next(1, 100) yields 1 to 99, so every filler character has a nonzero code
                    // below 100.
                    uint rdu = (uint)rnd.Next(1,100); // char 1-100
                    strMyStyleData.Append ((char)rdu);
                }
                strMyStyleData.Append (0x00);

                //------------------------------------------------

                // tablo mit den beiden positionen der zufallszahlen bereiten
                int npos1, npos2, npos3, npos4, nSignOff1;

                // Four probe positions come from the length and are clamped into 0..nOutMaxLen-1.
                // Example with nOutMaxLen 20: nSignOff1 = (int)sqrt(20) = 4, npos1 = 20 % 2 + 1 =
                // 1, npos2 = 19 / 2 = 9, npos3 = 20 - 3*2 - 1 = 13, npos4 = 20 - 4/3 - 1 = 18.
                nSignOff1 = (int)Math.Sqrt((float)nOutMaxLen);
                npos1 = nOutMaxLen %  2 + 1;
                if (npos1 < 0) npos1 = 0;
                if (npos1 > nOutMaxLen - 1) npos1 = nOutMaxLen - 1;
                // Each probed character is saved before the native call so it can be compared with
                // the buffer afterwards.
                char n1 = strMyStyleData[npos1];

                npos2 = (nOutMaxLen - 1) / 2;
                if (npos2 < 0) npos2 = 0;
                if (npos2 > nOutMaxLen - 1) npos2 = nOutMaxLen - 1;
                char n2 = strMyStyleData[npos2];

                npos3 = nOutMaxLen - (nSignOff1 - 1) * 2 - 1;
                if (npos3 < 0) npos3 = 0;
                if (npos3 > nOutMaxLen - 1) npos3 = nOutMaxLen - 1;
                char n3 = strMyStyleData[npos3];

                npos4 = nOutMaxLen - nSignOff1 / 3 - 1;
                if (npos4 < 0) npos4 = 0;
                if (npos4 > nOutMaxLen - 1) npos4 = nOutMaxLen - 1;
                char n4 = strMyStyleData[npos4];

                // strMyStyleData goes to the DLL as an in/out buffer, so the probed characters can
                // change; nReturn is not used.
                int nReturn = ShowMyWindow (cProdName, cArticleNumber, strMyStyleData, 1);
                
                //--------------------------------------

                // checking back
                // check, ob ShowMyWindow die daten verändert hat

                string strErr = "";

                // A change at any one of the four probe positions selects the first branch; the
                // two branches differ only in the trailing period.
                if (strMyStyleData[npos1] != n1 || strMyStyleData[npos2] != n2 || strMyStyleData[npos3] != n3 || strMyStyleData[npos4] != n4) {
                    strErr += "T";
                    strErr += "e";
                    strErr += "x";
                    strErr += "t";
                    strErr += "u";
                    strErr += "r";
                    strErr += "e";
                    strErr += ".";
                } else {
                    strErr += "T";
                    strErr += "e";
                    strErr += "x";
                    strErr += "t";
                    strErr += "u";
                    strErr += "r";
                    strErr += "e";
                }

                // Both branches leave strErr non-empty, so this block sets m_bStyle and shows the
                // message after every native call.
                if (strErr != "") {
                    m_bStyle = true;
                    MessageBox.Show (in_strProdName + TextCodec.Decode("MŊ"), "");
                }

            }
            // Every path returns false, so callers learn the outcome through IsStyle, not through
            // the return value.
            return false;
        }


        /// <summary>
        /// A null or empty article number skips everything, including the log calls.
        /// </summary>
        public void CreateLocalStyle (string in_strArticleNumber) {
            if (!(in_strArticleNumber == "") && (in_strArticleNumber != null) && (in_strArticleNumber != string.Empty)) {
                // variablen initialisieren

                char [] cArticleNumber = new char[50];
                cArticleNumber = in_strArticleNumber.ToCharArray ();

                m_shopModel.WriteLogString ("writing inside","");

                // The buffer is 23 '0' characters plus a NUL, 24 in all, matching the length
                // handed to the DLL.
                int nOutMaxLen = 24;
                StringBuilder strLocalStyle = new StringBuilder (nOutMaxLen);
			
                m_shopModel.WriteLogString ("strLocalStyle created","");

                for (int i = 0; i < nOutMaxLen - 1; ++i) {
                    strLocalStyle.Append ('0');
                }
                //die letzte stelle muß 0 sein (wird glaub ich unbedingt vom compiler verlangt)
                strLocalStyle.Append ('\0');

                m_shopModel.WriteLogString ("strLocalStyle zeros filled","");

                int nReturn = CreateLocalStyleDLL (cArticleNumber, strLocalStyle, nOutMaxLen);

                // The buffer's content after the call becomes LocalStyle; nReturn is not checked.
                m_strLocalStyle = strLocalStyle.ToString();
            }
        }


        /// <summary>
        /// Reads HomeElement only when a model is present and returns true in either case.
        /// </summary>
        public bool InitStyle () {
            if (m_shopModel != null) {
            	var homeElement = m_shopModel.HomeElement;
            }

            return true;
        }

    }
}
//**************************************************


namespace garneRix.DataModel
{
	/// <summary>
	/// The one-argument constructor passes null as the second base argument, and both constructors
	/// set ElementType the same way.
	/// </summary>
	public class ShopCategory : ShopElement
	{
		public ShopCategory (string categoryName) : this (categoryName, null) {
		}

		public ShopCategory (string categoryName, ShopElement shopElement) : base (categoryName, shopElement) {
			ElementType = "";
		}

		/// <summary>
		/// Only the first sub-element whose ElementName equals prodName (ordinal, case-sensitive)
		/// is considered, and later duplicates are ignored. Null comes back when nothing matches or
		/// when that first match's ElementType differs.
		/// </summary>
		public ShopProduct TryFindProductByName (string prodName) {
			ShopElement product = null;
			foreach (ShopElement subElement in subElements) {
				if (subElement.ElementName == prodName) {
					product = subElement;
					break;
				}
			}
			if (product == null) {
				return null;
			}
			if (product.ElementType == "") {
				return (ShopProduct) product;
			}
			return null;
		}
	}
}
//**************************************************


namespace aeroInfo{
    //------------  WebTransfer 
    public class WebTransfer {
		//--- members
		private string m_strDownloadDir;

        //--- property
        public string DownloadDir {
            get {
                return m_strDownloadDir;
            }
        }

        /// <summary>
        /// Points downloads at the given folder without checking or creating it, unlike
        /// InitTmpDownloadDir.
        /// </summary>
        public void InitForUpdateLauncher (string in_strNewVersionDir) {
            m_strDownloadDir = in_strNewVersionDir;
            return;
        }

        public bool InitTmpDownloadDir() {
            // The folder sits under the process's current working directory, so it moves if that
            // directory has changed before this call.
            m_strDownloadDir = Directory.GetCurrentDirectory ()+"\\tmp";


            // für den fall das der Ordner noch nicht existiert wird er einfach angelegt wenn noch nicht vorhanden
            if (!Directory.Exists(m_strDownloadDir)) {
                // CreateDirectory also creates missing parent folders; when the folder already
                // exists this block is skipped and true is returned.
                DirectoryInfo directoryInfo = Directory.CreateDirectory(m_strDownloadDir);
                // bei error - keine infodateien vorhanden
                if (directoryInfo == null) {
                    m_strDownloadDir = "";
                    return false;
                }
            }

            return true;

        }

        //--- private methods
		private int ReadNewVersionNr () {
			// variablen
			int nNumNeueAeroVersion = 0;
			// init der character in einem string -> reicht für bin + txt file !!
			System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
			// The file name comes from a byte table read as ASCII; CheckNewVersioNr uses the same
			// table, and both must stay equal for this read to find the downloaded file.
			byte[] byts = { (byte)0x76, (byte)0x65, (byte)0x72, (byte)0x73, (byte)0x69, (byte)0x6F, (byte)0x6E, (byte)0x2e, (byte)0x74, (byte)0x78, (byte)0x74 };
			string strVersion = enc.GetString(byts);
			// Built from the download folder, a decoded separator and the file name, the same way
			// DownloadWebFile builds its target path.
			string strVersionFile = this.m_strDownloadDir + TextCodec.Decode("-Į") + strVersion;

			// prüfen ob txt file de newversion existiert
			if (File.Exists (strVersionFile)) {
				// The file is deleted right after reading and before parsing, so non-numeric
				// content is still removed. Convert.ToInt32 accepts surrounding whitespace such as
				// a trailing newline, and IOException or FormatException leave the result at 0.
				try {
					StreamReader infoVersionNrFile = new StreamReader (strVersionFile);
					string strNew = infoVersionNrFile.ReadToEnd();
					infoVersionNrFile.Close();
					// da die datei nur temporär war - muß sie gleich wieder gelöscht werden
					File.Delete (strVersionFile);
					nNumNeueAeroVersion = Convert.ToInt32(strNew);
				} catch (IOException) {} catch (FormatException) {}
			}
			// 0 means the file was missing or unreadable, or held no valid number.
			return nNumNeueAeroVersion;
		}


		/// <summary>
		/// Returns -1 when the download fails, otherwise the parsed number or 0; in_nNumThisVersion
		/// is only a starting value and is replaced on both paths.
		/// </summary>
		public int CheckNewVersioNr(int in_nNumThisVersion, bool bShowEx) {
			int nNumNeueAeroVersion = in_nNumThisVersion;
			// init der character in einem string -> reicht für bin + txt file !!
			System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
	  	
			byte[] byts5 = { };										// "";
			string strScScript = enc.GetString(byts5);

			byte[] byts = { (byte)0x76, (byte)0x65, (byte)0x72, (byte)0x73, (byte)0x69, (byte)0x6F, (byte)0x6E, (byte)0x2e, (byte)0x74, (byte)0x78, (byte)0x74 };
			string strVersion1 = enc.GetString(byts);

			// bShowEx is forwarded, so the caller decides whether a failed download shows a
			// message box.
			bool bret  = DownloadWebFile (strVersion1, strScScript, bShowEx);


			if (bret == true) {
				nNumNeueAeroVersion = ReadNewVersionNr();
			} else {
				nNumNeueAeroVersion = -1;
			}

			return nNumNeueAeroVersion;
		}
       
        /// <summary>
        /// Try to download the new launcher
        /// </summary>
        /// <param name="in_nNumThisVersion"></param>
        /// <returns>A string with the new version number of the launcher,
        /// or "" if there is no new version, or "-1" if the site is not reached</returns>
        public string TryDownloadNewVersion (int in_nNumThisVersion) {
    		// Example: with this version 5 and remote version 7, the result is "7" when the
    		// package download succeeds and "" when it fails. A failed version check gives "-1",
    		// and a remote version of 0 or 5 gives "".
    		string strNewAeroVersion = "";
            
            // die neuste UI Version erkennen
            int nNumNeueAeroVersion = CheckNewVersioNr(in_nNumThisVersion, true);

            // Only a strictly newer number triggers the package download; -1 needs its own branch
            // because it is below any non-negative current version.
            if (nNumNeueAeroVersion > in_nNumThisVersion) {
                // init der character in einem string -> reicht für bin + txt file !!
				System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
          	
                byte[] byts5 = {};										// "";
                string strScScript2 = enc.GetString(byts5);
                byte[] byts3 = { (byte)0x58, (byte)0x58, (byte)0x5F, (byte)0x53, (byte)0x41, (byte)0x4D, (byte)0x50, (byte)0x4C, (byte)0x45, (byte)0x2D, (byte)0x4C, (byte)0x41, (byte)0x55, (byte)0x4E, (byte)0x43, (byte)0x48, (byte)0x45, (byte)0x52, (byte)0x5F, (byte)0x56 };
                string strAeroAppsProdName = enc.GetString(byts3);
                // The package name is a prefix from a byte table, then the new version number,
                // then a decoded suffix.
                string strPersProdName1 = strAeroAppsProdName + nNumNeueAeroVersion.ToString() + TextCodec.Decode("*Ŧɺͤ");
                
                bool boZipOrMsiAvail = DownloadWebFile (strPersProdName1, strScScript2, true);
                
                if (boZipOrMsiAvail)
                    strNewAeroVersion = nNumNeueAeroVersion.ToString();
			} else if (nNumNeueAeroVersion == -1) {
               strNewAeroVersion = nNumNeueAeroVersion.ToString();
            } 

			return strNewAeroVersion;
		}


       /// <summary>
        /// Try to download a file from the web
       /// </summary>
       /// <param name="in_strFileName"> the file name if the file that has to be downloaded</param>
       /// <param name="in_url"> the url prefix of the file that has to be downloaded</param>
       /// <param name="bShowEx"> show exceptions ?</param>
       /// <returns>true if the file could be downloaded, false else</returns>
        public bool DownloadWebFile (string in_strFileName, string in_url, bool bShowEx) {
            // Returns true only once the whole response body has been copied; an exception while
            // connecting, creating the file or reading yields false.
            bool bdlret = false;

            // diese methode kann zum download von allen kundenwebdaten benutzt werden
            System.IO.Stream downloadStr = null;
            System.IO.FileStream targetStr = null;

            string strUrl = in_url + in_strFileName;
            string strTargetTmpFileWithPath = m_strDownloadDir + TextCodec.Decode("-Į") + in_strFileName;

            /*
             * Attempting to connect
             */
            try {
                System.Net.WebRequest webReq;
                System.Net.WebResponse webResp;

                // The URL is in_url followed directly by the file name, with no separator added
                // here.
                webReq = System.Net.WebRequest.Create(strUrl);

                webResp = webReq.GetResponse();

                /*
                 * Download Section
                 */

                downloadStr = webResp.GetResponseStream();
                // File.Create overwrites any existing file of the same name in the download
                // folder.
                targetStr = File.Create(strTargetTmpFileWithPath);

              
                int myBufferSize = 8192;
                byte[] buffer = new byte[myBufferSize];

                //--- read & write until the file is done.
                int bytesRead;
                // Copies in 8192-byte chunks until Read returns 0 at the end of the stream; each
                // write uses bytesRead, so a short final chunk is written at its real size.
                while ((bytesRead = downloadStr.Read(buffer, 0, buffer.Length)) > 0) {
                    targetStr.Write(buffer, 0, bytesRead);
                }
                bdlret = true;
            } catch (Exception ex) {
                // A message box appears only when bShowEx is true and
                // UpdateLauncher.IsUserBreakSearchForUpdate is false.
                bdlret = false;

                // wird bei userabbruch der Suche mit ex abgefangen, muß aber nicht durch MessageBox geteilt werden !!
                if (bShowEx && UpdateLauncher.IsUserBreakSearchForUpdate == false)
                    MessageBox.Show(ex.Message + " " + strUrl, "");
            } finally {
                // Both streams are closed in finally, even after a failure; a partly written file
                // is left on disk.
                if (downloadStr != null)
                    downloadStr.Close();
                if (targetStr != null)
                    targetStr.Close();
            }

            return bdlret;
        }


       /// <summary>
       /// Try to download the file holding the product info data
	   /// for a specific product
       /// </summary>
       /// <param name="in_strAeroAppsProdName"> the aeroapps name of the product</param>
       /// <returns>true if the file could be downloaded, false else</returns>
	   public bool TryDownloadProdInfoZipFile (string in_strAeroAppsProdName) {
           // Downloads the product's info file, named from the product name plus a decoded suffix,
           // with error messages turned off.
           System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
           byte[] byts1 = { };
           string strScScript = enc.GetString(byts1);
            string strAeroAppsProdProdInfoZipFile = in_strAeroAppsProdName + TextCodec.Decode("*Źɫͱ");
            bool bret = DownloadWebFile (strAeroAppsProdProdInfoZipFile, strScScript, false);
            return (bret);
        }

    }
}
//**************************************************
public class TextCodec {
	public TextCodec () {
	}
	/// <summary>
	/// Each character is split into two bytes: the low byte is XORed with the distance to the end
	/// (length - i) and the high byte with the index i. For a 3-character input the low bytes use
	/// 3, 2, 1 and the high bytes 0, 1, 2. Since each key depends only on length and position,
	/// decoding the result again returns the input.
	/// </summary>
	public static string Decode (string s) {
		int ss;
		ss = s.Length;
		char [] c = new char [ss];
		for (int i = 0; i < ss; i++) {
			char d = s [i];
			byte b1, b2;
			b1 = (byte) (d ^ (ss - i));
			b2 = (byte) ((d >> 8) ^ i);
			c [i] = (char) ((b2 << 8) | b1);
		}
		// string.Intern returns the pooled instance, so equal results share one object; an empty
		// input yields the empty string, and a null input throws NullReferenceException at
		// s.Length.
		return string.Intern (new string (c));
	}
}

namespace quateNo {
    /// <summary>
    /// The notification carries no arguments, so an implementer must obtain any connection state by
    /// other means.
    /// </summary>
    public interface InternetConnectionEventListener {
		//--- methods
        void InternetConnectionChanged ();
    }
}

namespace aeroManager {
	// useful delegates for AeroManager
	public delegate void DRequestMessage (string message, int progressValue, int autoStep, int nextProgressValue);
	public delegate void DUpdateMessage (string message, int progressValue);
	public delegate bool DBreakThreadMessage (bool in_bThreadFinished);
}

namespace garneRix.DataModel
{
    
	//Delegates
	public delegate bool DelSendFinished ();
	public delegate void DelChangeNewsCategory ();
	
	//Basis Enums
	public enum PR_FS_TYPE { 
		/// <summary>
		/// Implicit values: UNDEF 0, FSXVersion 1, FS9Version 2.
		/// </summary>
		UNDEF, 
		FSXVersion, 
		FS9Version 
	}
	/// <summary>
	/// Values count up from 0, so PR_OK is 3 and ACT_NO is 6; inserting a member shifts every value
	/// after it.
	/// </summary>
	public enum PR_ACT_STATES { 
		PR_UNDEFINED, 
		PR_NOT_ACTIVATED,       // product has not been activated yet
		PR_REQUIRES_REACTIVATION, 
		PR_OK,                  // product has been activated - ok !!
		PR_ERROR,               // error while reading fingerprint from disk
		PR_NEW_DATA,             // present data is not authentic (is overwritten by user)
		ACT_NO,
		ACT_TRIAL,
		ACT_TRIAL_OVER,
		PRODUCT_FAIL
	}
	public enum ENewsCategory {
		AS_NEWS_FS, 
		AS_NEWS_TR, 
		AS_NEWS_S4,
		/// <summary>
		/// Aliases share values with the originals: FS and AS_NEWS_FLIGHT_SIM both equal AS_NEWS_FS
		/// (0), TR is 1 and S4 is 2. A switch with case labels for both an alias and its original
		/// will not compile, and ToString on 0 may return any of the names that share it.
		/// </summary>
		FS = AS_NEWS_FS,
		TR = AS_NEWS_TR,
		S4 = AS_NEWS_S4,
		AS_NEWS_FLIGHT_SIM = AS_NEWS_FS
	}
	/// <summary>
	/// Implicit values: OFFLINE_ACTIVATION 0, ACTIVATION_ERROR 1, DEFAULT_QUEST 2.
	/// </summary>
	public enum ESupportEmailKind { 
		OFFLINE_ACTIVATION,
		ACTIVATION_ERROR,	// activation could not be done
		DEFAULT_QUEST
	}

	/// <summary>
	/// Implicit values: PR_BSHOP_UNDEF 0, PR_BSHOP_TELREBEX 1, PR_BSHOP_OTHER 2.
	/// </summary>
	public enum PR_BSHOP { 
		PR_BSHOP_UNDEF,
		PR_BSHOP_TELREBEX,
		PR_BSHOP_OTHER
	}
	


	public delegate void  SelectElementDelegate (ShopElement in_shopElement);

}
