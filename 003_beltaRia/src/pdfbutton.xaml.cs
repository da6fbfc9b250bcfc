using System.Windows;
using System.Windows.Controls;

using aeroLang;
using garneRix.DataModel;

namespace beltaRia
{
    /// <summary>
    /// Interaktionslogik für PDFButton.xaml
    /// </summary>
    public partial class PDFButton : UserControl, IEventListener
    {
        private string m_strBtnText                     = "";
        private string m_strPDFFilePath                 = "";
        private string m_strCultLanguage                = "";
        private string m_strPDFFileName  = "";

        public string CultLanguage
        {
            get
            {
                return m_strCultLanguage;
            }
            set
            {
                m_strCultLanguage = value;
            }
        }

        /// <summary>
        /// If the language was changed, this method is triggered for updating the name of the pdf file.
        /// </summary>
        public virtual void InformCultureChanged()
        {
            UpdatePDFFileInfo();
        }

        /// <summary>
        /// Update button text with language element.
        /// </summary>
        private void UpdatePDFFileInfo()
        {
            // The caption always comes from the language provider, so it follows the active
            // language.
            txtBtnText.Text = MultiLanguageProvider.Instance.GetValue("MP", "id_show");
        }


        /// <summary>
        /// Button text of the pdf file.
        /// </summary>
        public string BtnText
        {
            get
            {
                return m_strBtnText;
            }
            set
            {
                m_strBtnText = value;
                // Setting the text also refreshes the localized caption.
                UpdatePDFFileInfo();
            }
        }

        /// <summary>
        /// File path of the pdf file.
        /// </summary>
        public string PDFFilePath
        {
            get
            {
                return m_strPDFFilePath;
            }
            set
            {
                m_strPDFFilePath = value;
            }
        }

        /// <summary>
        /// Setter Short name of the pdf file.
        /// </summary>
        public string PDFFileName
        {
            get
            {
                return m_strPDFFileName;
            }
            set
            {
                m_strPDFFileName = value;
                // The short name is shown as given. For a path without a backslash it is "".
                txtPDFFileName.Text = m_strPDFFileName;
            }
        }

        public PDFButton()
        {
            InitializeComponent();
            // Registers with the singleton language provider so InformCultureChanged updates the
            // caption. The provider keeps a reference to each button created.
            Init();
            UpdatePDFFileInfo();
        }

        /// <summary>
        /// Adds the pdf file info object as listener for language changing.
        /// </summary>
        private void Init()
        {
            MultiLanguageProvider.Instance.AddListener(this);
        }

        /// <summary>
        /// Event Listener for pdf file button click.
        /// Start the pdf file with the file path string.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btPDF_Click(object sender, RoutedEventArgs e) 
        {
            // If the file does not exist, a click does nothing. The PDF opens in the program
            // associated with it by the shell.
            if (System.IO.File.Exists(m_strPDFFilePath) == true)
            {
                System.Diagnostics.Process calc = new System.Diagnostics.Process();
                calc.StartInfo = new System.Diagnostics.ProcessStartInfo() { FileName = m_strPDFFilePath };
                calc.Start();
                calc.Dispose();
            }
        }
    }
}
