/*
 * A text prompt. ElementName reads and writes the text box directly, and OK sets DialogResult to
 * true, which closes a window shown with ShowDialog and makes that call return true.
 */
using System.Windows;
using System.Windows.Controls;

namespace beltaRia
{
    public partial class InputDialog : System.Windows.Window
    {
        public string ElementName
        {
            set{txtElement.Text = value;}
            get {return txtElement.Text;}
        }

        public InputDialog()
        {
            InitializeComponent();
            txtElement.Focus();
        }

        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
