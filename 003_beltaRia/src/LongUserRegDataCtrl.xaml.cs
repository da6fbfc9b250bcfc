/*
 * Connects the male and female radio buttons of a registration form to the gender of the user on
 * the shop's selected product. On construction the stored gender checks the matching button, and
 * each Checked event writes the current choice back to the same ShopUser.
 */
using System.Windows;
using System.Windows.Controls;

using aeroManager;
using garneRix.DataModel;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for LongUserRegDataCtrl.xaml
    /// </summary>
    public partial class LongUserRegDataCtrl : UserControl
    {
        public LongUserRegDataCtrl()
        {
            InitializeComponent();

            InitGender();
        }

        public ShopModel ShopModel
        {
            get { return App.ShopModel; }
        }
        
        /// <summary>
        /// SelectedElement must be a ShopProduct, or the cast throws. Both buttons stay unchecked
        /// when there is no ShopUser or when the gender is neither MALE nor FEMALE.
        /// </summary>
        private void InitGender()
        {
            if (ShopModel != null)
            {
                ShopProduct product = (ShopProduct)ShopModel.SelectedElement;

                ShopUser shopUser = product.User as ShopUser;

                if (shopUser != null)
                {
                    if (shopUser.UserGender == ShopUser.EGender.MALE)
                    {
                        this.rbMale.IsChecked = true;
                        this.rbMale.UpdateLayout();
                        return;
                    }

                    if (shopUser.UserGender == ShopUser.EGender.FEMALE)
                    {
                        this.rbFemale.IsChecked = true;
                        this.rbFemale.UpdateLayout();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Both buttons share this handler. It reads the state of both buttons rather than the
        /// sender, so either event gives the same result, and the gender falls back to NONE when
        /// neither button is checked.
        /// </summary>
        private void rbGender_Checked(object sender, RoutedEventArgs e)
        {
            if (ShopModel != null)
            {

                ShopProduct product = (ShopProduct)ShopModel.SelectedElement;

                ShopUser shopUser = product.User as ShopUser;

                if (shopUser != null)
                {
                    // IsChecked is a bool?, and comparing it with true already rules out null.
                    if ((this.rbMale.IsChecked == true) && (this.rbMale.IsChecked != null))
                    {
                        shopUser.UserGender = ShopUser.EGender.MALE;
                    }
                    else
                    {
                        if ((this.rbFemale.IsChecked == true) && (this.rbFemale.IsChecked != null))
                        {
                            shopUser.UserGender = ShopUser.EGender.FEMALE;
                        }
                        else
                        {
                            shopUser.UserGender = ShopUser.EGender.NONE;
                        }
                    }

                }

                
            }

        }
                
    }
}
