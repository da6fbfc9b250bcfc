/*
 * Reflects the shop model's internet flag in the activate dialog: when the flag is false it shows
 * a failure icon and a modal error message in the current language, otherwise it hides the icon.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Drawing.Printing;
using System.Threading;

using garneRix;
using garneRix.DataModel;

using aeroWeb;

using aeroLang;

using aeroManager;



namespace beltaRia
{
    /// <summary>
    /// Interaction logic for ActivateDialog.xaml
    /// ActivateDialog dialog to use 
    /// </summary>
    public partial class ActivateDialog : Window
    {

        //
        // Check Internet
        //
        private void CheckInternet()
        {
            if (App.ShopModel.HomeElement.InternetConnection == false)
            {
                // The icon is made visible before the modal message opens, so it can already be
                // seen while the message is up.
                imgInternetFailed.Visibility = Visibility.Visible;

                // do information
                ShortMsgDialog dlg = new ShortMsgDialog();
                dlg.Owner = App.m_mainWindow;
                dlg.MessageTxt = MultiLanguageProvider.Instance.GetValue("MP", "id_internet_connection_fail");
                dlg.MsgType = EMessageType.ERROR;
                dlg.WidthAdd = 400;
                dlg.ShowTime = 2500;
                // ShowDialog blocks, so CheckInternet returns only after the message closes.
                dlg.ShowDialog();
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the icon's layout space.
                imgInternetFailed.Visibility = Visibility.Hidden;
            }
        }
    }
}
