/*
 * Backs an about window bound to the shared shop model: OK closes it, hyperlinks open outside the
 * app, the main border drags the window, and two buttons open a support mail form with different
 * subjects. The drag handler is attached on Loaded and removed on Unloaded, so it only exists
 * while the window is shown. After the mail form closes, a non-empty address and the support name
 * entered there are written back to the current user.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Diagnostics;

using garneRix.DataModel;

using aeroLang;

using aeroWeb;

namespace beltaRia
{
  /// <summary>
  /// Interaktionslogik für AboutDialog.xaml
  /// </summary>
  public partial class AboutDialog : Window
  {    
    public AboutDialog()
    {
      InitializeComponent();

      this.Loaded += new RoutedEventHandler(this_Loaded);
      this.Unloaded += new RoutedEventHandler(this_Unloaded);

      this.DataContext = App.ShopModel;
    }


    #region Events
    private void btnOk_Click(object sender, RoutedEventArgs e) 
    {              
      // Setting DialogResult closes the window when it was opened with ShowDialog.
      DialogResult = true; 
    }

    private void OnNavigationRequest(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
    {
      // Passes the link to the operating system and marks the event handled so the Hyperlink
      // itself does not navigate.
      System.Diagnostics.Process.Start(e.Uri.ToString());
      e.Handled = true;
    }

    #endregion

    private void this_Loaded(object sender, RoutedEventArgs e)
    {
      MainBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

      if (e != null)
      {
        e.Handled = true;
      }
    }

    private void this_Unloaded(object sender, RoutedEventArgs e)
    {
      MainBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);

      if (e != null)
      {
        e.Handled = true;
      }
    }

    private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      DragMove();
    }

    private void SendMail(string in_strSubject)
    {        
      SupportMail supportMail = new SupportMail();
      // Prefilled from the user, so values saved after an earlier mail reappear here.
      supportMail.UserName = App.ShopModel.User.UserNameSupport;
      supportMail.UserEmailAddress = App.ShopModel.User.UserMail;
      supportMail.Subject = in_strSubject;

      MailForm mailForm = new MailForm();
      mailForm.IsReadOnlyStdTxt = false;
      mailForm.DataContext = supportMail;

      mailForm.Owner = App.m_mainWindow;
      mailForm.ShowDialog();

      // Falls eine E-Mailadresse vorhanden ist, die Angaben beim Benutzer übernehmen
      if (supportMail.UserEmailAddress != "")
      {
        App.ShopModel.User.UserMail = supportMail.UserEmailAddress;
        App.ShopModel.User.UserNameSupport = supportMail.UserName;
      }
    }

    private void btnEmailSendVorschlag_Click(object sender, RoutedEventArgs e)
    {      
      SendMail("Feedback Telrebex-Launcher");
    }

    private void btnEmailSendProblem_Click(object sender, RoutedEventArgs e)
    {          
      SendMail("Problem Telrebex-Launcher");
    }
    
  }
}
