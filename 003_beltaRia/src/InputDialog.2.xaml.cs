using System.Windows;
using System.Windows.Controls;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : Window
    {
        public string ElementName
        {
            get { return txtElement.Text; }
            set { txtElement.Text = value; }
        }

        /// <summary>
        /// Focus is set in the constructor so the text box is ready for typing once the window is
        /// shown.
        /// </summary>
        public InputDialog()
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            txtElement.Focus();
        }

        /// <summary>
        /// Setting DialogResult closes the dialog and makes ShowDialog return true; closing by
        /// other means gives false or null.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
