/*
 * Compose-and-send support email control whose DataContext is expected to be a SupportMail. On
 * load it shows a warning image when App.ShopModel.HomeElement reports no internet connection and
 * applies the read-only flag to the subject and body boxes. Each change to the address box passes
 * the text to SupportMail, and the Send button is enabled only while
 * SupportMail.IsEmailFormatEnable holds. Sending calls StartSendMail, disables the button and
 * starts a thread that shows an indeterminate progress bar; unloading aborts and joins that
 * thread.
 */
using System.Web;
using System.Threading;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using garneRix;
using garneRix.DataModel;
using aeroLang;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for SupportEMailCtrl.xaml
    /// </summary>
    public partial class SupportEmailCtrl : UserControl
    {
        #region Members

        /// <summary>
        /// The flag is only read in the Loaded handler, so it has to be set before the control
        /// loads.
        /// </summary>
        private bool m_bReadOnlyStdTxt = false;
        Thread m_prBThread;

        public bool IsReadOnlyStdTxt
        {
            get { return m_bReadOnlyStdTxt; }
            set { m_bReadOnlyStdTxt = value; }
        }

        public SupportEmailCtrl()
        {
            InitializeComponent();
            //Event Handler
            
            this.Unloaded += new RoutedEventHandler(SupportEmailCtrl_Unloaded);
            this.Loaded += new RoutedEventHandler(SupportEmailCtrl_Loaded);
        }

        public void SupportEmailCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            if(!App.ShopModel.HomeElement.InternetConnection)
                imgInternetFailed.Visibility = Visibility.Visible;
            txtSubject.IsReadOnly = IsReadOnlyStdTxt;
            txtStdBody.IsReadOnly = IsReadOnlyStdTxt;
            
        }

        public void SupportEmailCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
         // The thread is null until Send has been clicked; Join waits for it to finish after
         // Abort.
         if (m_prBThread != null) 
            {
            m_prBThread.Abort();
            m_prBThread.Join();
            }
        }
        #endregion
        #region Event Handler

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the message is closed, and the method then continues to the
            // send step below.
            if (!App.ShopModel.HomeElement.InternetConnection)
            {
                ShortMsgDialog diag = new ShortMsgDialog();
                diag.Owner = App.m_mainWindow;
                diag.MessageTxt = MultiLanguageProvider.Instance.GetValue("MP", "id_internet_connection_fail");
                diag.MsgType = EMessageType.ERROR;
                diag.WidthAdd = 400;
                diag.ShowTime = 2500;
                diag.ShowDialog();
            }
           
            if (this.DataContext != null)
            {

                // A DataContext of any other type skips the sending and leaves the button enabled,
                // but the progress thread is still started.
                SupportMail supEmail = this.DataContext as SupportMail;
                if (supEmail != null)
                {
                    supEmail.StartSendMail();
                    btnSend.IsEnabled = false;
                }
                    

            }
            // The thread only queues a Background-priority dispatcher call and then exits, so the
            // progress bar is actually changed on the UI thread.
            m_prBThread = new Thread(ImgThread);
            m_prBThread.Start();
        }

        public void ImgThread()
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Invoker(() =>
                    {
                        
                        pbSendMail.Visibility = Visibility.Visible;
                        pbSendMail.IsIndeterminate = true;

                    }));
        }

        private void txtUserEmailAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            SupportMail supEmail = this.DataContext as SupportMail;
            if (supEmail != null)
            {
                supEmail.UserEmailAddress = txtUserEmailAddress.Text;
                // The button's enabled state follows the format check on every keystroke, and the
                // error text is shown exactly when the check fails.
                btnSend.IsEnabled = supEmail.IsEmailFormatEnable;
                btnSend.UpdateLayout();
                if (supEmail.IsEmailFormatEnable)
                    txtErrEMailFormat.Visibility = Visibility.Collapsed;
                else
                    txtErrEMailFormat.Visibility = Visibility.Visible;
                
            }
           
        }
        #endregion
    }
}
