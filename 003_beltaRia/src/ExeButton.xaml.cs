/*
 * Launches an executable from a configured path and shows a localized caption on the button.
 * Construction registers the control as a listener with the MultiLanguageProvider singleton and
 * fills the caption; InformCultureChanged repeats the same lookup. On click, if the file exists,
 * the process-wide working directory is switched to the executable's folder, the process is
 * started, and the earlier directory is restored. Setting ExeFileName also copies the name into
 * the txtExeFileName text block.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using beltaRia;
using aeroLang;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for ExeButton.xaml
    /// </summary>
    public partial class ExeButton : UserControl, IEventListener
    {

        #region Members Variables
        private string m_strBtnText = "";
        private string m_strExeFilePath = "";

        private string m_strCultLanguage = "";
        /// <summary>
        /// Member for language set from external
        /// </summary>
        public string CultLanguage
		    {
		        get { return m_strCultLanguage; }
		        set { m_strCultLanguage = value; }
		    }

        private string m_strExeFileName = "";
        #endregion

        #region Konstruktor
        /// <summary>
        /// InitializeComponent must run before UpdateExeFileInfo, because the caption text block it
        /// writes to is created by the loaded XAML.
        /// </summary>
        public ExeButton()
        {
            InitializeComponent();
            Init();
            UpdateExeFileInfo();
        }

        private void Init()
        {
                   
            MultiLanguageProvider.Instance.AddListener(this);

           
        }

        private void btExe_Click(object sender, RoutedEventArgs e)
        {
           // Execute exe file
            if (File.Exists(m_strExeFilePath))
            {
                // The working directory is shared by the whole application, so it is saved here
                // and put back once the child process has been started.
                string strCurDir = Directory.GetCurrentDirectory();

                //cutt exe file name from file path
                string strFilePath = "";
                // Splits on backslash and slash; a bare file name yields one segment and no folder.
                string[] sArr = m_strExeFilePath.Split(new char[] { '\\', '/' });
                // Every segment except the last (the file name) is joined back with backslashes,
                // e.g. "C:/Games/x.exe" gives "C:\Games\" and then "C:\Games" once the trailing
                // separator is removed.
                for (int i = 0; i < sArr.Length - 1; i++)
                {
                    strFilePath += sArr[i] + "\\";
                }

                if (strFilePath.Length > 0)
                    strFilePath = strFilePath.Remove(strFilePath.Length - 1);
                
                
                //change current direktory for game files first
                if (strFilePath != "")
                    Directory.SetCurrentDirectory(strFilePath);
                
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = m_strExeFilePath;
  
                // A Win32Exception from Start is shown in a message box titled with the path and
                // is not rethrown, so the directory is still restored afterwards.
                try
                {
                    process.Start();
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    MessageBox.Show(ex.Message, m_strExeFilePath);
                }
                
                string strTestCurDir = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(strTestCurDir);
               
                Directory.SetCurrentDirectory(strCurDir);
            }

        }
        #endregion

        #region Member Functions

        public virtual void InformCultureChanged()
        {
            UpdateExeFileInfo();
        }

        private void UpdateExeFileInfo()
        {
            // The caption always comes from the "MP" table key "id_start_application", so the
            // value stored in BtnText does not appear on screen.
            txtBtnText.Text = MultiLanguageProvider.Instance.GetValue("MP", "id_start_application");

        }

        public string BtnText
        {
            get { return m_strBtnText; }
            set
            {
                m_strBtnText = value;
                UpdateExeFileInfo();
            }
        } 

        public string ExeFilePath
        {
            get { return m_strExeFilePath; }
            set { m_strExeFilePath = value; }
        } 

        public string ExeFileName
        {
            get { return m_strExeFileName; }
            set { m_strExeFileName = value;
            txtExeFileName.Text = m_strExeFileName;
            }
        }

        /// <summary>
        /// Keeps the text before the first dot and appends ".ico", e.g. "game.exe" gives "game.ico"
        /// and "a.b.exe" gives "a.ico"; a name with no dot yields an empty string.
        /// </summary>
        private string CreateIconFileName(string in_strExeFileName)
        {
            string strIconFileName = "";
            string[] sArr = in_strExeFileName.Split(new char[] { '.' });
            if (sArr.Length > 1)
                strIconFileName = sArr[0] + ".ico";

            return strIconFileName;
        }
        #endregion
    }
}
