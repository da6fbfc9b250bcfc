/*
 * User control whose code-behind does nothing beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for ShortUserRegDataCtrl.xaml
    /// </summary>
    public partial class ShortUserRegDataCtrl : UserControl
    {
        public ShortUserRegDataCtrl()
        {
            InitializeComponent();
        }
    }
}
