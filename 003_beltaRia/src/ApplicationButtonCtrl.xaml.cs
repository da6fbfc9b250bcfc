/*
 * User control whose look and behaviour come entirely from its XAML; this code only initialises
 * the component.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace beltaRia
{
	public partial class ApplicationButtonCtrl : UserControl
	{
        public ApplicationButtonCtrl()
        {
            InitializeComponent();
        }
	}
}
