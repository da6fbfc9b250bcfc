/*
 * Shows the details of a selected shop element and lets the user act on it. A ShopElement arrives
 * through UpdateSelectedElement or the template request handler, and both store it in
 * m_selectedElement, the state that every button handler reads. The template handler picks a
 * category, product or default DataTemplate by ElementType and first fills the resource parts that
 * template shows: a clickable list of sub elements for a category, or a grid of EXE and PDF
 * buttons for a product. Product handlers cast the element to ShopProduct. They open modal dialogs
 * under a Shadow overlay, refresh the activation styling, start files, uninstall the product or
 * reload its info.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for ElementInfoCtrl.xaml
    /// </summary>
    public partial class ElementInfoCtrl : UserControl
    {
        /// <summary>
        /// Set only through the ShopModel property and used as DataContext for the activate and
        /// update dialogs, so those dialogs get null if it was never set.
        /// </summary>
        private garneRix.DataModel.ShopModel m_shopModel;
        /// <summary>
        /// Written by both UpdateSelectedElement and TemplateRequestedOfSelectedType; the later
        /// call wins, and all handlers below act on that element.
        /// </summary>
        private garneRix.DataModel.ShopElement m_selectedElement;
        /// <summary>
        /// Invoked by TxtSubElementList_MouseDown with the clicked sub element so the owner can
        /// navigate to it; while it is null a click only marks the event handled.
        /// </summary>
        public SelectElementDelegate dSelectElement;

        public ElementInfoCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the current displayed shop element to in_selectElement with the data.
        /// </summary>
        /// <param name="in_selectedElement">Element of the shop</param>
        public void UpdateSelectedElement(garneRix.DataModel.ShopElement in_selectedElement)
        {
            // DataContext is assigned before the null check, so passing null clears the bindings
            // as well as the stored element.
            this.DataContext = in_selectedElement;
            m_selectedElement = in_selectedElement;

            if (m_selectedElement == null)
            {
                return;
            }

            // Only products have activation states, and UpdateProductStates casts to ShopProduct,
            // so the call is guarded by the ElementType string.
            if (m_selectedElement.ElementType == "ShopProduct")
            {
                UpdateProductStates();
            }
        }


        /// <summary>
        /// Event listener for activate button click.
        /// Sets activation pin and send it to server.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnActivateClick(object sender, RoutedEventArgs e)
        {
            ActivateDialog actDlg = new ActivateDialog();
            actDlg.DataContext = m_shopModel;
            actDlg.Owner = App.m_mainWindow;
            // The overlay dims the view for as long as the modal dialog is open and is collapsed
            // again after ShowDialog returns.
            Shadow.Visibility = Visibility.Visible;
            // ShowDialog returns a nullable bool that Value reads; only a true result refreshes
            // the activation styling.
            bool bRes = actDlg.ShowDialog().Value;

            if (bRes == true)
            {
                UpdateProductStates();
            }
            Shadow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Event listener for update new product data click. The click is called if a new product data exe file is avaiable.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdateNewProductDataClick(object sender, RoutedEventArgs e)
        {

            UpdateProductDataDialog updateDlg = new UpdateProductDataDialog();
            updateDlg.DataContext = m_shopModel;
            updateDlg.Owner = App.m_mainWindow;
            // Dims the view behind the modal update dialog until ShowDialog returns.
            Shadow.Visibility = Visibility.Visible;
            bool bRes = updateDlg.ShowDialog().Value;
            Shadow.Visibility = Visibility.Collapsed;

     
        }

        /// <summary>
        /// Event listener for update button click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdateClick(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Sets the ui controls according the current product activation state.
        /// </summary>
        private void UpdateProductStates()
        {
            // Precondition: the selected element must be a ShopProduct or this cast throws;
            // UpdateSelectedElement checks ElementType before calling.
            garneRix.DataModel.ShopProduct product = (garneRix.DataModel.ShopProduct)m_selectedElement;
            garneRix.DataModel.PR_ACT_STATES state = product.PrStatus;

            // TryFindResource returns null for a missing key, so each part is styled only if it is
            // found, and a missing button still lets the text be updated and the other way round.
            Button btnActivate = this.TryFindResource("kBtnActivate") as Button;
            TextBlock txtActivate = this.TryFindResource("kTxtActivateText") as TextBlock;

            // Not activated, trial and trial-over states get the highlighted activate styles and
            // the kStoryBtnNotActivate storyboard; any other state gets the standard styles and
            // kStoryBtnActivate.
            if (state == garneRix.DataModel.PR_ACT_STATES.ACT_NO || state == garneRix.DataModel.PR_ACT_STATES.ACT_TRIAL
               || state == garneRix.DataModel.PR_ACT_STATES.ACT_TRIAL_OVER)
            {
                Storyboard st = this.TryFindResource("kStoryBtnNotActivate") as Storyboard;

                if (btnActivate != null)
                {
                    btnActivate.Style = this.TryFindResource("ActivateInstButton") as Style;
                    if (st != null)
                    {
                        // The same storyboard is started on both the button and its text, so the
                        // two animate together.
                        btnActivate.BeginStoryboard(st);
                    }
                }
                if (txtActivate != null)
                {
                    txtActivate.Style = this.TryFindResource("ActivateInstTextBlock") as Style;
                    if (st != null)
                    {
                        txtActivate.BeginStoryboard(st);
                    }
                }
            }
            else
            {
                Storyboard st = this.TryFindResource("kStoryBtnActivate") as Storyboard;
                if (btnActivate != null)
                {
                    btnActivate.Style = this.TryFindResource("StdButton") as Style;
                    if (st != null)
                    {
                        btnActivate.BeginStoryboard(st);
                    }
                }
                if (txtActivate != null)
                {
                    txtActivate.Style = this.TryFindResource("InfoTextBlock") as Style;
                    if (st != null)
                    {
                        txtActivate.BeginStoryboard(st);
                    }
                }
            }
        }


        /// <summary>
        /// Setter for the shop model.
        /// </summary>
        public garneRix.DataModel.ShopModel ShopModel
        {
            set
            {
                m_shopModel = value;
            }
        }


        /// <summary>
        /// Request is raised while data context is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TemplateRequestedOfSelectedType(object sender, TemplateRequestedEventArgs e)
        {
            // The template request also updates m_selectedElement from e.DataObject, which keeps
            // the handlers in step with what is shown; a DataObject that is not a ShopElement
            // leaves it null, and no template is chosen.
            m_selectedElement = e.DataObject as garneRix.DataModel.ShopElement;

            if (m_selectedElement == null)
            {
                return;
            }

            // Fallback key for any ElementType other than category or product.
            string strResourceKey = "ShopDefaultTemplate";

            if (m_selectedElement.ElementType == "ShopCategory")
            {
                strResourceKey = "ShopCategoryTemplate";
                // The sub element list and the file buttons live in resources, so they are filled
                // before the template that shows them is handed back.
                LoadSubElementList();
            }
            else if (m_selectedElement.ElementType == "ShopProduct")
            {
                strResourceKey = "ShopProductTemplate";
                LoadPDFBtns();
            }

            // FindResource throws when a key is absent, unlike the TryFindResource calls
            // elsewhere, so all three template keys must exist.
            e.TemplateToUse = FindResource(strResourceKey) as DataTemplate;
            if (e != null)
            {
                e.Handled = true;
            }

        }

        private void btnAESLite_Click(object sender, RoutedEventArgs e)
        {
            if (m_selectedElement != null)
            {
                if (m_selectedElement.ElementType == "ShopProduct")
                {
                    garneRix.DataModel.ShopProduct product = (garneRix.DataModel.ShopProduct)m_selectedElement;
                    // An empty path is skipped; otherwise the path becomes the FileName of a new
                    // Process, which is started without waiting for it.
                    string strProgPath = product.AESTrafficFile;
                    if (strProgPath != "")
                    {
                        Process calc = new Process();
                        calc.StartInfo = new ProcessStartInfo() { FileName = strProgPath };
                        calc.Start();
                    }
                }
            }
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Loads the files (PDF and EXE) of the current product and creates buttons in user control.
        /// </summary>
        private void LoadPDFBtns()
        {
            // The grid is a shared resource, so its children and row definitions are cleared
            // first; otherwise the buttons of the previously shown product would remain.
            Grid grid = (Grid)FindResource("kGridPDFBtn");
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            // One counter runs across both loops, so EXE buttons take the first rows and PDF
            // buttons continue below them; with two EXE entries and one PDF entry, the PDF button
            // lands in row 2.
            int nRow = 0;
            if (m_selectedElement != null)
            {
                garneRix.DataModel.ShopProduct prod = (garneRix.DataModel.ShopProduct)m_selectedElement;
                string[] strExeFiles = prod.EXEFiles;
                if (strExeFiles != null)
                {
                    grid.HorizontalAlignment = HorizontalAlignment.Stretch;
                    string strExe = "";
                    for (int i = 0; i < strExeFiles.Length; i++)
                    {
                        strExe = strExeFiles[i];
                        // Empty entries are skipped without taking a row, so the row indexes stay
                        // contiguous.
                        if (strExe != "")
                        {
                            CreateExeFileButton(grid, nRow, strExe);
                            nRow++;
                        }
                    }
                }
                string[] strPDFs = prod.PDFFiles;
                if (strPDFs != null)
                {
                    grid.HorizontalAlignment = HorizontalAlignment.Stretch;
                    string str = "";
                    for (int i = 0; i < strPDFs.Length; i++)
                    {
                        str = strPDFs[i];
                        if (str != "")
                        {
                            CreatePDFButton(grid, nRow, str);
                            nRow++;
                        }
                    }
                }
            }
        }

        private void LoadSubElementList()
        {
            if (m_selectedElement != null)
            {
                if (m_selectedElement.ElementType == "ShopCategory")
                {
                    // The TextBlock resource is reused for every category, so its inlines are
                    // cleared before the new list is built.
                    TextBlock txtSubElementList = (TextBlock)FindResource("kTxtSubElementList");
                    txtSubElementList.Inlines.Clear();
                    garneRix.DataModel.ShopCategory category = (garneRix.DataModel.ShopCategory)m_selectedElement;

                    ObservableCollection<garneRix.DataModel.ShopElement> col = category.SubElements;
                    foreach (garneRix.DataModel.ShopProduct element in col)
                    {
                        // Each entry becomes a link-styled TextBlock followed by two line breaks,
                        // the first of them set to FontSize 3.
                        LineBreak lBreak = new LineBreak();
                        lBreak.FontSize = 3;
                        LineBreak lBreak2 = new LineBreak();
                        TextBlock txtSub = new TextBlock();
                        txtSub.Cursor = Cursors.Hand;
                        txtSub.Style = this.TryFindResource("LinkTextBlock") as Style;
                        txtSub.Text = element.ElementName;
                        // The element is stored as the TextBlock's DataContext so that the shared
                        // MouseDown handler can tell which entry was clicked.
                        txtSub.DataContext = element;
                        txtSub.MouseDown += new MouseButtonEventHandler(TxtSubElementList_MouseDown);
                        txtSubElementList.Inlines.Add(txtSub);
                        txtSubElementList.Inlines.Add(lBreak);
                        txtSubElementList.Inlines.Add(lBreak2);
                    }
                }
            }
        }


        /// <summary>
        /// Listener For sub element buttons. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtSubElementList_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock txtElem = (TextBlock)sender;
            // Recovers the element that LoadSubElementList stored in DataContext and passes it on
            // to dSelectElement.
            garneRix.DataModel.ShopProduct element = (garneRix.DataModel.ShopProduct)txtElem.DataContext;
            if (dSelectElement != null)
            {
                dSelectElement(element);
            }
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Gets the shortname of the in_strPDFFileName.
        /// </summary>
        /// <param name="in_strPDFFileName"></param>
        /// <returns></returns>
        private string GetFileName(string in_strPDFFileName)
        {
            // Takes the text after the last backslash and drops only its last extension:
            // C:\docs\manual.v2.pdf splits into three parts, the last being manual.v2.pdf, which
            // splits into manual, v2 and pdf; the loop joins all but the last into manual.v2. and
            // the trailing dot is removed, giving manual.v2.
            string strPDF = "";

            string[] slashes = in_strPDFFileName.Split('\\');
            // The result stays empty when the path has no backslash, as in manual.pdf, or when its
            // last part has no dot, as in C:\docs\readme.
            if (slashes.Length > 1)
            {
                string strPDFFullFileName = slashes[slashes.Length - 1];
                slashes = strPDFFullFileName.Split('.');
                strPDFFullFileName = "";
                if (slashes.Length > 1)
                {
                    for (int i = 0; i < slashes.Length - 1; i++)
                    {
                        strPDFFullFileName += slashes[i];
                        strPDFFullFileName += ".";
                    }
                    // Removes the dot that the loop appended after the final kept part.
                    strPDFFullFileName = strPDFFullFileName.Remove(strPDFFullFileName.Length - 1);
                    strPDF = strPDFFullFileName;
                }
            }
            return strPDF;
        }

        /// <summary>
        /// Creates a pdf button and adds it to grid at row rowIndex.
        /// </summary>
        /// <param name="in_grid">Container</param>
        /// <param name="in_rowIndex">Row Index</param>
        /// <param name="in_strPDFFileName">PDf file name</param>
        private void CreatePDFButton(Grid in_grid, int in_rowIndex, string in_strPDFFileName)
        {
            // The button shows the short name from GetFileName and keeps the full path for opening
            // the file.
            string strPDF = GetFileName(in_strPDFFileName);

            //Creates a row for the button.
            RowDefinition row0 = new RowDefinition();
            // Every file button adds one fixed 56-pixel row in call order, so in_rowIndex must
            // equal the row count before this call, which LoadPDFBtns ensures.
            row0.Height = new GridLength(56, GridUnitType.Pixel);
            in_grid.RowDefinitions.Add(row0);

            //Creates a pdf button at the row
            PDFButton btnPDF = new PDFButton();
            btnPDF.PDFFileName = strPDF;
            btnPDF.HorizontalAlignment = HorizontalAlignment.Stretch;
            btnPDF.PDFFilePath = in_strPDFFileName;
            in_grid.Children.Add(btnPDF);
            // Grid.SetRow places the button; without it every button would sit in row 0.
            Grid.SetRow(btnPDF, in_rowIndex);
        }

        /// <summary>
        /// Creates a exe file button and adds it to grid at row rowIndex.
        /// </summary>
        /// <param name="in_grid">Container</param>
        /// <param name="in_rowIndex">Row Index</param>
        /// <param name="in_strExeFileName">Exe file name</param>
        private void CreateExeFileButton(Grid in_grid, int in_rowIndex, string in_strExeFileName)
        {
            // The extension removed by GetFileName is put back as .exe, so C:\tools\setup.exe is
            // labelled setup.exe, while a path without a backslash is labelled just .exe.
            string strExe = GetFileName(in_strExeFileName) + ".exe";

            //Creates a row for the button.
            RowDefinition row0 = new RowDefinition();
            row0.Height = new GridLength(56, GridUnitType.Pixel);
            in_grid.RowDefinitions.Add(row0);

            //Creates an exe button at the row
            ExeButton exeBtn = new ExeButton();
            exeBtn.ExeFileName = strExe;
            exeBtn.HorizontalAlignment = HorizontalAlignment.Stretch;
            exeBtn.ExeFilePath = in_strExeFileName;
            in_grid.Children.Add(exeBtn);
            Grid.SetRow(exeBtn, in_rowIndex);
        }

        /// <summary>
        /// Event listener for uninstall button click.
        /// Uninstalls the product.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btUninstall_Click(object sender, RoutedEventArgs e)
        {
            if (m_selectedElement != null)
            {
                garneRix.DataModel.ShopProduct product = (garneRix.DataModel.ShopProduct)m_selectedElement;
                // A false result from Uninstall is reported to the user as a missing uninstall
                // file.
                bool bRes = product.Uninstall();
                if (bRes == false)
                {
                    MessageBox.Show("Not find Uninstall-File");
                }
            }
        }

        /// <summary>
        /// Event listener for update product infos button click.
        /// Reload the new product infos from server for the current product.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btUpdateProductInfos(object sender, RoutedEventArgs e)
        {
            if (m_selectedElement != null)
            {
                garneRix.DataModel.ShopProduct product = (garneRix.DataModel.ShopProduct)m_selectedElement;

                // The outcome of UpdateProdInfo is read afterwards from the product's
                // IsFindProductInfos flag, not from a return value.
                App.ShopModel.UpdateProdInfo(product);
                if (!product.IsFindProductInfos)
                {
                    string txt = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_error_product_info_update");
                    // The localized error text is shown in a modal short message dialog of the
                    // ERROR type with a ShowTime of 2500.
                    new ShortMsgDialog() { Owner = App.m_mainWindow, MessageTxt = txt, MsgType = EMessageType.ERROR, ShowTime = 2500 }.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Event listener for privacy policy button click.
        /// Shows the dialog with text for privacy policy.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowPrivacyPolicy_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is offered only when the shop model has a home element.
            garneRix.DataModel.ShopHome shopHome = App.ShopModel.HomeElement;

            if (shopHome != null)
            {
                string cultLang = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
                // The file is looked up per language as aeroCom\res\<language
                // name>\PrivacyPolicy.txt under the current working directory; if that file does
                // not exist, nothing is shown.
                string path = Directory.GetCurrentDirectory() + "\\aeroCom\\res\\" + cultLang;
                string strPPFile = path + "\\" + "PrivacyPolicy.txt";
                if (File.Exists(strPPFile) == true)
                {
                    string strText = "";

                    try
                    {
                        StreamReader sr = new StreamReader(strPPFile);
                        strText = sr.ReadToEnd();
                        sr.Close();
                    }
                    catch(IOException ex)
                    {
                        // On a read error the exception text becomes the dialog content, so the
                        // dialog still opens.
                        strText = ex.ToString();
                    }

                    string strCaption = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_show_privacy_policy");
                    PreviewTextDialog ptd = new PreviewTextDialog();
                    ptd.Owner = App.m_mainWindow;
                    ptd.InitPreviewText(strText, strCaption);
                    ptd.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Event listener for activation history button click.
        /// Shows the dialog with the activation history.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowActivationHistrory_Click(object sender, RoutedEventArgs e)
        {
            ActivationHistoryDialog dlg = new ActivationHistoryDialog();
            // Passes this control's DataContext, which is the element last given to
            // UpdateSelectedElement, to the history dialog.
            dlg.DataContext = this.DataContext;
            dlg.Owner = App.m_mainWindow;
            dlg.ShowDialog();
        }
    }
}
