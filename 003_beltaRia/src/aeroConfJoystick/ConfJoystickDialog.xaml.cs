/*
 * Lets the user pick one of the detected joysticks and save it. The constructor fills a DataModel
 * and makes it the DataContext, and Loaded sets the navigation buttons from the joystick count.
 * Forward and Back move the model's selection and rebuild the axis grid, one UserCtrlAxis row per
 * axis. Saving is gated by IsInfoRead, which only the checkbox sets, so the user must tick it
 * before the ini file is written and the dialog closes; the PDF help can be opened first. The
 * dialog also listens to MultiLanguageProvider so culture changes refresh the warning text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;

using aeroLang;

namespace beltaRia.aeroConfJoystick
{
    /// <summary>
    /// Interaction logic for ConfJoystickDialog.xaml
    /// </summary>
    public partial class ConfJoystickDlg : Window, IEventListener
    {
        DataModel m_dataModel = new DataModel();

        public ConfJoystickDlg()
        {
            // The model is filled and set as DataContext before InitializeComponent, so the XAML
            // bindings resolve against this model from the start.
            this.Init();

            InitializeComponent();


            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
        }

        public virtual void InformCultureChanged()
        {
            try
            {
                // Only the warning text follows the culture; with no selected joystick nothing
                // changes, and any exception is written to the console instead of propagating.
                if (m_dataModel.SelectJoystick != null)
                {
                    this.txtWarningTxt.Text = m_dataModel.SelectJoystick.WarningTxt;
                }

            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error InformCultureChanged culture: " + e.ToString());
            }
        }

        private void Init()
        {
            m_dataModel.Init();
            this.DataContext = m_dataModel;

            MultiLanguageProvider.Instance.AddListener(this);
        }

        void this_Loaded(object sender, RoutedEventArgs e)
        {
            // With one joystick only the found-device text changes; with more, Forward is enabled
            // to step through them; with none, saving is disabled and the save info text is hidden
            // by a zero width.
            if (m_dataModel.JoystickList.Count == 1)
            {
                this.txtFindDevices.Text = MLTranslateString("id_find_device");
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


            // Clicks on the grid or the outer border drag the window; Unloaded removes these
            // handlers again, which works with new delegate instances because delegates with the
            // same target and method compare equal.
            this.grMain.MouseLeftButtonDown += new MouseButtonEventHandler(this_MouseLeftButtonDown);
            this.MainBorder.MouseLeftButtonDown += new MouseButtonEventHandler(this_MouseLeftButtonDown);

            if (e != null)
            {
                e.Handled = true;
            }
        }

        void this_Unloaded(object sender, RoutedEventArgs e)
        {
            this.grMain.MouseLeftButtonDown -= new MouseButtonEventHandler(this_MouseLeftButtonDown);
            this.MainBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(this_MouseLeftButtonDown);

            if (e != null)
            {
                e.Handled = true;
            }
        }

        void this_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private string MLTranslateString(string in_strID)
        {
            return MultiLanguageProvider.Instance.GetValue("MP", in_strID);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            if (e != null)
            {
                e.Handled = true;
            }
        }
        private void btnUseDevice_Click(object sender, RoutedEventArgs e)
        {
            // Without the checkbox ticked, a click only warns and shows the checkbox panel;
            // nothing is saved.
            if (m_dataModel.IsInfoRead == false)
            {
                string title = MultiLanguageProvider.Instance.GetValue("MP", "id_warning");
                MessageBox.Show(MultiLanguageProvider.Instance.GetValue("MP", "id_warning_show_info"), title);
                this.brdCheckShowInfo.Visibility = Visibility.Visible;
                return;
            }

            Joystick js = m_dataModel.SelectJoystick;
            if (js != null)
            {
                // The dialog closes only when SaveIniFile reports success; on failure, or with no
                // selected joystick, it stays open.
                bool ok = m_dataModel.SaveIniFile();
                if (ok == true)
                {
                    this.Close();
                }

            }

            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            // ListForward's result becomes Forward's enabled state, and after a step forward Back
            // is always possible; btnBack_Click mirrors this.
            btnForward.IsEnabled  = m_dataModel.ListForward();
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
            RowDefinition rd = new RowDefinition();
            // Each axis gets its own fixed 30-pixel row at the same index, so three axes fill rows
            // 0 to 2 with 90 pixels.
            rd.Height = new GridLength(30, System.Windows.GridUnitType.Pixel);
            in_grid.RowDefinitions.Add(rd);
            UserCtrlAxis axis = new UserCtrlAxis();
            axis.Init(in_axis);

            in_grid.Children.Add(axis);
            Grid.SetRow(axis, in_rowIndex);
        }

        private void LoadAxisGrid()
        {
            // Children and row definitions are both cleared so rows of the previously selected
            // joystick do not remain; with no selection the grid stays empty and the warning text
            // is left as it was.
            this.grAxis.Children.Clear();
            this.grAxis.RowDefinitions.Clear();
            
            Joystick js = m_dataModel.SelectJoystick;
            if (js != null)
            {
                for (int i = 0; i < js.AxisList.Count; i++)
                {
                    grAxis.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    CreateAxisRow(this.grAxis, i, js.AxisList[i]);
                }

                txtWarningTxt.DataContext = js;
                txtWarningTxt.Text = js.WarningTxt;
            }



        }

        private void ShowInfo()
        {
            // The path starts at the current working directory, not the executable's folder. For
            // fr it becomes <dir>\aeroCom\res\fr\JoystickTool.pdf; any language other than de, fr
            // or es uses the en folder.
            string path = Directory.GetCurrentDirectory() + "\\aeroCom\\res";
            string lang = MultiLanguageProvider.Instance.GetCurLangName();
            if (lang == "de")
            {
                path += "\\de";
            }
            else if (lang == "fr")
            {
                path += "\\fr";
            }
            else if (lang == "es")
            {
                path += "\\es";
            }
            else
            {
                path += "\\en";
            }

            path += "\\JoystickTool.pdf";
            

            if (File.Exists(path))
            {
                // Starting a process with only a document path opens it through the shell in the
                // viewer associated with PDF files.
                Process process = new Process();
                process.StartInfo.FileName = path;
                process.Start();
                process.Dispose();
            }
            else
            {
                MessageBox.Show("missing " + path, "Error in ShowInfo");
            }
        }

        private void btnShowHelpDialog_Click(object sender, RoutedEventArgs e)
        {
            this.ShowInfo();
        }

        private void btnShowInfo_Click(object sender, RoutedEventArgs e)
        {
            this.ShowInfo();
        }

        private void checkSchowInfo_Click(object sender, RoutedEventArgs e)
        {
            // Ticking sets IsInfoRead and hides the panel with Hidden, which keeps its space in
            // the layout; unticking shows it again.
            bool check = this.checkSchowInfo.IsChecked.Value;
            m_dataModel.IsInfoRead = check;

            if (check == true)
            {
                this.brdCheckShowInfo.Visibility = Visibility.Hidden;
            }
            else
            {
                this.brdCheckShowInfo.Visibility = Visibility.Visible;
            }
        }
    }
}
