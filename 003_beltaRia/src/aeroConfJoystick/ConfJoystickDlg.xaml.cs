using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using aeroLang;

namespace beltaRia.aeroConfJoystick
{
    public partial class ConfJoystickDlg : Window, IEventListener
    {
        private DataModel m_dataModel = new DataModel();

        public ConfJoystickDlg()
        {
            // Init runs before InitializeComponent so the DataContext is already set when the XAML
            // bindings are created, and the window listens for language changes from the start.
            Init();
            this.InitializeComponent();

            this.Loaded += new System.Windows.RoutedEventHandler(this_Loaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(this_Unloaded);
        }

        /// <summary>
        /// Called by MultiLanguageProvider. txtWarningTxt.Text is assigned directly rather than
        /// bound, so it has to be reread after a language switch. Errors are only logged so the
        /// callback never throws into the provider.
        /// </summary>
        public virtual void InformCultureChanged()
        {
            try
            {
                if (m_dataModel.SelectJoystick != null)
                {
                    txtWarningTxt.Text = m_dataModel.SelectJoystick.WarningTxt;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("Error InformCultureChanged culture: " + err.ToString());
            }
        }

        private void Init()
        {
            m_dataModel.Init();
            this.DataContext = m_dataModel;

            MultiLanguageProvider.Instance.AddListener(this);
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // One device shows the found-device text, several enable paging forward, none disables
            // OK and hides the save hint by setting its width to zero.
            if (m_dataModel.JoystickList.Count == 1)
            {
                txtFindDevices.Text = MLTranslateString("id_find_device");
            }
            else if (m_dataModel.JoystickList.Count > 1)
            {
                btnForward.IsEnabled = true;
            }
            else
            {
                btnUseDevice.IsEnabled = false;
                txtDeviceSaveInfo.Width = 0;
            }
            LoadAxisGrid();

            // The window has no title bar (WindowStyle None), so dragging on the grid or border is
            // the only way to move it.
            grMain.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this_MouseLeftButtonDown);
            MainBorder.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this_MouseLeftButtonDown);

            if (e != null) { e.Handled = true; }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method.
            grMain.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this_MouseLeftButtonDown);
            MainBorder.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this_MouseLeftButtonDown);

            if (e != null) { e.Handled = true; }
        }

        private void this_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();

            if (e != null) { e.Handled = true; }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

            if (e != null) { e.Handled = true; }
        }

        private string MLTranslateString(string in_strID)
        {
            return MultiLanguageProvider.Instance.GetValue("MP", in_strID);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

            if (e != null) { e.Handled = true; }
        }

        private void btnUseDevice_Click(object sender, RoutedEventArgs e)
        {
            // Saving is refused until the info checkbox has been ticked, and the checkbox row is
            // shown again to point the user at it.
            if (m_dataModel.IsInfoRead == false)
            {
                string txt = MultiLanguageProvider.Instance.GetValue("MP", "id_warning");
                MessageBox.Show(MultiLanguageProvider.Instance.GetValue("MP", "id_warning_show_info"), txt);
                brdCheckShowInfo.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            else
            {
                Joystick joystick = m_dataModel.SelectJoystick;
                if (joystick != null)
                {
                    // The dialog stays open when SaveIniFile returns false.
                    bool isSaved = m_dataModel.SaveIniFile();
                    if (isSaved)
                    {
                        this.Close();
                    }
                }
            }
            if (e != null) { e.Handled = true; }
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            // ListForward's result tells whether a further device exists. Moving forward always
            // leaves one behind, so Back becomes available.
            btnForward.IsEnabled = m_dataModel.ListForward();

            LoadAxisGrid();

            btnBack.IsEnabled = true;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            btnBack.IsEnabled = m_dataModel.ListBack();

            LoadAxisGrid();

            btnForward.IsEnabled = true;
        }

        private void CreateAxisRow(Grid in_grid, int in_rowIndex, Axis in_axis)
        {
            RowDefinition rowdef = new RowDefinition();
            rowdef.Height = new GridLength(30, GridUnitType.Pixel);
            in_grid.RowDefinitions.Add(rowdef);

            UserCtrlAxis axisCtrl = new UserCtrlAxis();
            axisCtrl.Init(in_axis);

            in_grid.Children.Add(axisCtrl);
            Grid.SetRow(axisCtrl, in_rowIndex);
        }
        private void LoadAxisGrid()
        {
            // Rows and children are cleared first so switching devices does not stack axis rows.
            // With no selected joystick the grid stays empty and the warning text is left
            // unchanged.
            grAxis.Children.Clear();
            grAxis.RowDefinitions.Clear();
            Joystick joystick = m_dataModel.SelectJoystick;
            if (joystick != null)
            {
                int rowIndex = 0;
                for (int i = 0; i < joystick.AxisList.Count; i++)
                {
                    grAxis.HorizontalAlignment = HorizontalAlignment.Left;

                    // The row index equals the axis position, and each axis gets a fixed 30 pixel
                    // row.
                    CreateAxisRow(grAxis, rowIndex, joystick.AxisList[i]);
                    rowIndex++;
                }

                txtWarningTxt.DataContext = joystick;
                txtWarningTxt.Text = joystick.WarningTxt;
            }
        }

        private void ShowInfo()
        {
            // The path is relative to the current working directory, not the executable's folder.
            // Languages other than de, fr and es fall back to en, e.g. "it" opens
            // ...\aeroCom\res\en\JoystickTool.pdf.
            string strCurDir = System.IO.Directory.GetCurrentDirectory() + "\\aeroCom\\res";

            string strLanguage = MultiLanguageProvider.Instance.GetCurLangName();
            if (strLanguage == "de")
            {
                strCurDir += "\\de";
            }
            else if (strLanguage == "fr")
            {
                strCurDir += "\\fr";
            }
            else if (strLanguage == "es")
            {
                strCurDir += "\\es";
            }
            else
            {
                strCurDir += "\\en";
            }

            string filepath = strCurDir + "\\JoystickTool.pdf";
            if (System.IO.File.Exists(filepath))
            {
                // A document path as FileName opens in the program associated with .pdf, since
                // UseShellExecute defaults to true on .NET Framework.
                System.Diagnostics.Process pdfProcess = new System.Diagnostics.Process();
                pdfProcess.StartInfo.FileName = filepath;
                pdfProcess.Start();
            }
            else
            {
                MessageBox.Show("missing " + filepath, "Error in ShowInfo");
            }
        }

        private void btnShowHelpDialog_Click(object sender, RoutedEventArgs e)
        {
            ShowInfo();
        }

        private void btnShowInfo_Click(object sender, RoutedEventArgs e)
        {
            ShowInfo();
        }

        private void checkSchowInfo_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox is two-state, so IsChecked is not null here.
            bool check = checkSchowInfo.IsChecked.Value;
            m_dataModel.IsInfoRead = check;
            if (check)
            {
                // Hidden keeps the row's space, so the layout does not jump.
                brdCheckShowInfo.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                brdCheckShowInfo.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
