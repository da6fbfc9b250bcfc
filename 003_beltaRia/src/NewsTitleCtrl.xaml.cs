/*
 * Uses the shop's home element as the data context and lets three clickable text items set its
 * news category to FS, TR or S4.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using garneRix.DataModel;
using aeroLang;

namespace beltaRia
{
    /// <summary>
    /// Interaktionslogik für NewsTitleCtrl.xaml
    /// </summary>
    public partial class NewsTitleCtrl : UserControl
    {
        public NewsTitleCtrl()
        {
            InitializeComponent();
                        
            Init();
        }

        private void Init()
        {
            if (App.ShopModel != null)
            {
                // The element is read once at construction; if ShopModel later holds a different
                // HomeElement, this control keeps the old one.
                m_homeElement = App.ShopModel.HomeElement;

                this.DataContext = m_homeElement;
            }
        }

        private ShopHome m_homeElement = null;

        private void tbFS_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks are ignored when no home element was available at construction.
            if (m_homeElement == null)
                return;

            m_homeElement.NewsCategoryNumber = ENewsCategory.FS;
        }

        private void tbTR_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_homeElement == null)
                return;

            m_homeElement.NewsCategoryNumber = ENewsCategory.TR;
        }

        private void tbS4_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_homeElement == null)
                return;

            m_homeElement.NewsCategoryNumber = ENewsCategory.S4;
        }
    }
}
