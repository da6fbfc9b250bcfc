/*
 * Shows a modal message box through static Show calls that reuse a lazily created window. Show
 * sizes the window to the text, fills it, blocks in ShowDialog, then clears the cached instance so
 * the next call builds a fresh window. The OK and close buttons also clear it when they close the
 * dialog.
 */
using System.Windows;
using System.Windows.Input;

namespace obdeMex
{
    /// <summary>
    /// This class provides a generic message box for different usages.
    /// </summary>
    public partial class AeroMessageBox : Window
    {
        private static AeroMessageBox _instance;

        public AeroMessageBox()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
        }

        /// <summary>
        /// Any assignment, whatever its value, resets the cached window to null; the next read
        /// builds a new one.
        /// </summary>
        public static AeroMessageBox Instance
        {
            get
            {
                if (_instance == null) _instance = new AeroMessageBox();
                return _instance;
            }
            set { _instance = null; }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            if (e != null)
                e.Handled = true;
            Instance = null;
        }

        /// <summary>
        /// The title is measured here and the message in Show(message), so the window ends at least
        /// as wide as the larger of the two needs.
        /// </summary>
        public static void Show(string title, string message)
        {
            UpdateDlgWidth(title);
            Instance.txtTitle.Text = title;            
            Show(message);
        }

        /// <summary>
        /// Needs 7 per character plus 70 and never shrinks: a 40-character text needs 350, so a
        /// 300-wide window grows to 350 while a 400-wide one stays.
        /// </summary>
        static void UpdateDlgWidth(string text)
        {
            int newWidth = text.Length * 7 + 70;
            if (Instance.Width < newWidth)
                Instance.Width = newWidth;
        }

        public static void Show(string message)
        {
            UpdateDlgWidth(message);
            Instance.txtMessage.Text = message;
            // Blocks until the dialog closes, by a button or the system close; a closed window
            // cannot be shown again, so the next Show builds a new one.
            Instance.ShowDialog();
            Instance = null;
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            HeaderBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            if (e != null)
                e.Handled = true;
        }
        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            HeaderBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
            if (e != null)
                e.Handled = true;
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            if (e != null)
                e.Handled = true;
            Instance = null;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
