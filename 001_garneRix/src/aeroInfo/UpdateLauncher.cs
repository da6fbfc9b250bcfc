/*
 * Finds, downloads and starts the setup program for a newer version. Init stores the current
 * version string and creates a "Downloads" folder under the working directory. CheckNewVersioNr
 * and TryDownloadNewVersion reduce that version to its digits, convert it with Convert.ToInt32 and
 * hand it to a WebTransfer set up for that folder. Convert.ToInt32 throws on an empty string, so
 * Init must have succeeded first. CheckLocalVersionUpdate scans the folder for a setup file whose
 * name carries a higher digit-only version, deletes the losers and records the winner. StartUpdate
 * then runs the recorded file.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace aeroInfo
{
	/// <summary>
	/// Sucht, lädt und startet Programm-Updates.
	/// </summary>
	public class UpdateLauncher
	{
        /// <summary>
        /// Path of the download folder; InitNewVersionDir, DeleteNewVersionDir and
        /// CheckLocalVersionUpdate each recompute it, and a failed create resets it to "".
        /// </summary>
        private string m_strNewVersionDir = "";
        /// <summary>
        /// Current version exactly as passed to Init, dots included; stays "" until Init gets a
        /// non-empty string.
        /// </summary>
        private string m_strThisVersion = "";
        /// <summary>
        /// Set from the string TryDownloadNewVersion gets back, or to the digit-only version of the
        /// file chosen by CheckLocalVersionUpdate.
        /// </summary>
        private string m_strNewVersion = "";
        /// <summary>
        /// Full path StartUpdate runs; stays "" until a matching setup file has been found on disk.
        /// </summary>
        private string m_strNewVersionFileName = "";
        /// <summary>
        /// Static, so one flag is shared by every instance; Init resets it to false on each call.
        /// </summary>
        private static bool m_bUserBreakSearchForUpdate = false;

        public static bool IsUserBreakSearchForUpdate
        {
            get { return UpdateLauncher.m_bUserBreakSearchForUpdate; }
            set { UpdateLauncher.m_bUserBreakSearchForUpdate = value; }
        }

        public string NewVersion
        {
            get { return m_strNewVersion; }
        }

        public string NewDotVersion
        {
            get { return ConvertToDotVersion(m_strNewVersion); }
        }

        public string NewVersionFileName
        {
            get { return m_strNewVersionFileName; }
        }

		public UpdateLauncher()
		{
		}

        /// <summary>
        /// Returns true only when a non-empty version is given; the folder is created either way,
        /// and whether that works does not affect the result.
        /// </summary>
        public bool Init(string in_strAppVersion)
        {

            bool blnInit = false;

            UpdateLauncher.m_bUserBreakSearchForUpdate = false;

            string strAppVersion = "";

            // Ordner für neue Dateien erstellen
            InitNewVersionDir();

            // Null and "" both leave strAppVersion empty, so false is returned and
            // m_strThisVersion keeps its earlier value.
            if (in_strAppVersion != null && in_strAppVersion != "")
            {
                strAppVersion = in_strAppVersion;
            }

            // Übernahme der aktuellen Programmversionsnummer
            if (strAppVersion != "")
            {
                m_strThisVersion = strAppVersion;
                blnInit = true;
            }

            return blnInit;

        }

        /// <summary>
        /// Legt den Ordner für die Update-Dateien an, falls er noch nicht existiert
        /// </summary>
        public bool InitNewVersionDir()
        {

            // The path depends on the process working directory, so a different working directory
            // gives a different folder.
            m_strNewVersionDir = System.IO.Directory.GetCurrentDirectory() + "\\Downloads";

            try
            {
                // A folder that already exists counts as success; exceptions from CreateDirectory
                // (access, bad path) are caught below.
                if (!System.IO.Directory.Exists(m_strNewVersionDir))
                {
                    DirectoryInfo di = Directory.CreateDirectory(m_strNewVersionDir);
                    if (di == null)
                    {
                        m_strNewVersionDir = "";
                        return false;
                    }
                }
            }
            catch (SystemException)
            {
                // With an empty folder path, the setup path built in TryDownloadNewVersion starts
                // with a bare backslash.
                m_strNewVersionDir = "";
                return false;
            }
            return true;
        }


        /// <summary>
        /// Deletes the folder and everything in it; returns true only if it existed and the delete
        /// succeeded, otherwise prints any error and returns false.
        /// </summary>
        public bool DeleteNewVersionDir()
        {

            // Recomputed so this works without Init; afterwards the field still names the deleted
            // folder.
            m_strNewVersionDir = System.IO.Directory.GetCurrentDirectory() + "\\Downloads";

            try
            {
                if (System.IO.Directory.Exists(m_strNewVersionDir))
                {
                    Directory.Delete(m_strNewVersionDir, true);
                    return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The process failed: {0}", e.ToString());
            }
            return false;
       }


        //Überprüfen, ob die Programmversionsnummer aktuell ist.
        public bool CheckNewVersioNr()
        {
            bool blnCheckNewVersioNr = false;

            // Nummer ohne Punktzeichen
            string strAppVersion = GetNummericStrVersion(m_strThisVersion);

            WebTransfer oWebTransfer = new WebTransfer();
            oWebTransfer.InitForUpdateLauncher(m_strNewVersionDir);

            
            // A digit string beyond the int range throws OverflowException; nothing here catches
            // it, so it reaches the caller.
            int iAppNrFromFile = Convert.ToInt32(strAppVersion);

            // Prüfen, ob eine neue Version vorhanden ist
            int iMaxNrFile = oWebTransfer.CheckNewVersioNr(iAppNrFromFile, false);
            if (iMaxNrFile > iAppNrFromFile)
            {
                blnCheckNewVersioNr = true;
            }

            return blnCheckNewVersioNr;
       }




        //Herunterladen der neuen Programmversion
        public void TryDownloadNewVersion()
        {
            // Cleared first, so a failed download leaves NewVersion empty; m_strNewVersionFileName
            // is not cleared and keeps any earlier value.
            m_strNewVersion = "";

            // Nummer ohne Punktzeichen
            string strAppVersion = GetNummericStrVersion(m_strThisVersion);

            string strNewAppVersion = "";

            WebTransfer oWebTransfer = new WebTransfer();
            oWebTransfer.InitForUpdateLauncher(m_strNewVersionDir);

            int iAppNrFromFile = Convert.ToInt32(strAppVersion);

            // An empty result means nothing new was fetched; any other value becomes NewVersion
            // and the start of the expected file name.
            strNewAppVersion = oWebTransfer.TryDownloadNewVersion(iAppNrFromFile);

            if (strNewAppVersion != "")
            {

                // With "1060", the expected file is "1060_ralvoVo_Setup.exe" inside the download
                // folder.
                string strFileName = strNewAppVersion + "_ralvoVo_Setup.exe";
                m_strNewVersion = strNewAppVersion;

                string strNewVersionFileName = m_strNewVersionDir + "\\" + strFileName;

                // The path is recorded only if that file is really on disk.
                if (System.IO.File.Exists(strNewVersionFileName))
                {
                    m_strNewVersionFileName = strNewVersionFileName;
                }
            }
            // Blocks the calling thread for half a second whether or not anything was downloaded.
            Thread.Sleep(500);
        }

        private string GetNummericStrVersion(string in_strVersion)
        {
            string strNummericVersion = "";
            char[] astrVersion = in_strVersion.ToCharArray();

            foreach (char cZeichen in astrVersion)
            {
                if (cZeichen >= '0' && cZeichen <= '9')
                    strNummericVersion = strNummericVersion + cZeichen;
            }

            return strNummericVersion;
        }

        /// <summary>
        /// Needs exactly one dot in the file name and at least three underscore parts before it:
        /// "a_b_1060.exe" gives "1060", while "a_1060.exe" and "a.b.exe" give false. On false
        /// out_strVersion is left unchanged.
        /// </summary>
        private bool GetVersion(string in_strFileName, ref string out_strVersion)
        {
            bool blnGetVersion = false;

            string strFileName = System.IO.Path.GetFileName(in_strFileName);

            string[] strVersionElements = strFileName.Split(".".ToCharArray());
            if (strVersionElements.Length == 2)
            {
                string strFile = strVersionElements[0];

                strVersionElements = strFile.Split("_".ToCharArray());
                if (strVersionElements.Length > 2)
                {
                    out_strVersion = strVersionElements[strVersionElements.Length-1];
                    blnGetVersion = true;
                }
            }

            return blnGetVersion;
        }

        /// <summary>
        /// Überprüft, ob eine neuere Datei zum Update-Setup schon im Update-Ordner abgelegt ist.
        /// Ältere Dateien werden dabei gelöscht.
        /// </summary>
        /// <returns>true, wenn eine neuere Setup-Datei vorhanden ist.</returns>
        public bool CheckLocalVersionUpdate()
        {
            // Keeps a running maximum in strNewVersion; each file is compared against both that
            // maximum and the current version.
            bool blnCheckLocalVersionUpdate = false;
            try
            {
                m_strNewVersionFileName = "";
                string strNewVersion = "";

                // Nummer ohne Punktzeichen
                string strAppVersion = GetNummericStrVersion(m_strThisVersion);

                m_strNewVersionDir = System.IO.Directory.GetCurrentDirectory() + "\\Downloads";

                if (System.IO.Directory.Exists(m_strNewVersionDir))
                {
                    string[] strFiles = System.IO.Directory.GetFiles(m_strNewVersionDir);

                    foreach (string strFile in strFiles)
                    {
                        string strVersion = "";
                        // Datei prüfen
                        GetVersion(strFile, ref strVersion);

                        string strFileVersion = GetNummericStrVersion(strVersion);
                        
                        // compared as numbers: "999" is older than "1002"
                        long nFileVersion = Convert.ToInt64("0" + strFileVersion);
                        // The "0" prefix turns "" into 0. A file is deleted only if it loses at
                        // the moment it is checked, so order matters: with current 1059,
                        // "a_b_1060.exe" then "a_b_1061.exe" keeps both files, while the reverse
                        // order deletes the 1060 file.
                        if ((nFileVersion > Convert.ToInt64("0" + strNewVersion)) &&
                            (nFileVersion > Convert.ToInt64("0" + strAppVersion)))
                        {
                            strNewVersion = strFileVersion;
                            m_strNewVersionFileName = strFile;
                            m_strNewVersion = strNewVersion;
                        }
                        else
                        {
                            // Removes equal, older or unparsable files; an exception here ends the
                            // scan and the method returns false.
                            System.IO.File.Delete(strFile);
                        }
                    }
                    // Re-read after the deletions; an empty folder is removed, so
                    // InitNewVersionDir has to run again before the next download.
                    strFiles = System.IO.Directory.GetFiles(m_strNewVersionDir);
                    if (strFiles.Length == 0)
                    {
                        System.IO.Directory.Delete(m_strNewVersionDir);
                    }
                }
                if ( (m_strNewVersionFileName != "") &&
                     (System.IO.File.Exists(m_strNewVersionFileName) ) )
                {
                    blnCheckLocalVersionUpdate = true;
                }
            }
            catch (SystemException syse)
            {
                // Any SystemException, including IO, access and overflow from a very long digit
                // run, gives false, though m_strNewVersionFileName may already be set.
                Console.WriteLine(syse.ToString());
                blnCheckLocalVersionUpdate = false;
            }
            return blnCheckLocalVersionUpdate;
        }
        

        /// <summary>
        /// Update aufrufen
        /// </summary>
        public bool StartUpdate()
        {
            // Starts the recorded file as a new process without waiting for it; true means only
            // that it was started.
            bool blnStartUpdate = false;
            try
            {
                if ( (m_strNewVersionFileName != "")  &&
                     (System.IO.File.Exists(m_strNewVersionFileName) ) )
                {
                    System.Diagnostics.Process oProcess = new System.Diagnostics.Process();
                    oProcess.StartInfo.FileName = m_strNewVersionFileName;
                    oProcess.Start();

                    blnStartUpdate = true;
                }
            }
            catch (SystemException syse)
            {
                Console.WriteLine(syse.ToString());
                blnStartUpdate = false;
            }
            return blnStartUpdate;
        }

        /// <summary>
        /// Puts a dot between every pair of characters, so "10012" becomes "1.0.0.1.2"; multi-digit
        /// parts cannot be shown, and "" stays "".
        /// </summary>
        public string ConvertToDotVersion(string in_strVersion)
        {
            string strVersion = "";
            char[] astrVersion = in_strVersion.ToCharArray();
            for(int i=0; i<astrVersion.Length; i++)
            {
                strVersion = strVersion + astrVersion[i];
                if (i < astrVersion.Length - 1)
                {
                    strVersion = strVersion + ".";
                }
            }
            return strVersion;
        }

        
    }
}
