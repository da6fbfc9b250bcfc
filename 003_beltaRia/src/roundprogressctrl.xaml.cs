/*
 * Loads a round progress control from its markup and exposes StartAnimation and StopAnimation; the
 * constructor calls StopAnimation right after InitializeComponent, once the named parts exist.
 */
using System.Windows;
using System.Windows.Controls;

namespace beltaRia
{
    /// <summary>
    /// Interaktionslogik für roundProgressCtrl.xaml
    /// </summary>
    public partial class RoundProgressCtrl : UserControl
    {
        public RoundProgressCtrl()
        {
            InitializeComponent();
            StopAnimation();
        }

        public void StartAnimation()
        {
        }

        public void StopAnimation()
        {
        }
    }


}
