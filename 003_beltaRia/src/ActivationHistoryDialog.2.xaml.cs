using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using beltaRia;
using aeroWeb;
using garneRix;
using garneRix.DataModel;


namespace beltaRia
{
    public partial class ActivationHistoryDialog : Window
    {
        /// <summary>
        /// Created on the first removal and reused afterwards; Init is called again with fresh
        /// activation data on every removal.
        /// </summary>
        private CallWebReg m_callWebReg = null;
        private ShopProduct m_selProduct = null;
        /// <summary>
        /// Set while a removal runs on a background thread. EndWorkThread clears it when the
        /// removal finishes, so BreakWorkThread then has nothing to stop.
        /// </summary>
        private Thread m_workerThread = null;
        //-------------------------------------------------------------------------------------

        private bool m_bRemoveSuccess = false;
        /// <summary>
        /// RemoveActivation sets this on the worker thread. It is true only when the server
        /// reported the deletion and the local key was removed too.
        /// </summary>
        public bool IsRemoveSuccess
        {
            get { return m_bRemoveSuccess; }
            set { m_bRemoveSuccess = value; }
        }

        //---------------------------------------------------------------------------
        public ActivationHistoryDialog()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);

        }

        //---------------------------------------------------------------------------
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // The window has no title bar (WindowStyle None), so pressing the left button anywhere
            // on the grid drags the window. This_Unloaded unhooks the handler.
            grMain.MouseLeftButtonDown += title_MouseLeftButtonDown;
            // The shop's selected element replaces any DataContext the caller set. If that element
            // is not a ShopProduct, DataContext becomes null and InitCtrls changes nothing.
            if (App.ShopModel.SelectedElement != null)
            {
                this.DataContext = App.ShopModel.SelectedElement as ShopProduct;
            }
            m_selProduct = this.DataContext as ShopProduct;

            InitCtrls();

            if (e != null)
            {
                e.Handled = true;
            }
        }
        //---------------------------------------------------------------------------
        private void InitCtrls()
        {
            // Runs on load and again after every removal attempt, so each control is first reset
            // to hidden or disabled and then shown by the current count. A count of 3 or more
            // shows three icons and enables the support mail. A count of 2 shows two icons and 1
            // shows one. A count of -1 replaces the number with the translated "unknown" text. A
            // count of 0 or any other value shows no icons and the number as text.
            if (this.SelProduct != null)
            {
                this.imgAct1.Visibility = System.Windows.Visibility.Hidden;
                this.imgAct2.Visibility = System.Windows.Visibility.Hidden;
                this.imgAct3.Visibility = System.Windows.Visibility.Hidden;

                this.btnEmailSend.IsEnabled = false;
                this.btnRemoveActivation.IsEnabled = false;

                this.txtActivationCount.Text = Convert.ToString(SelProduct.ActivationCount);
                if (SelProduct.ActivationCount >= 3)
                {
                    this.imgAct1.Visibility = System.Windows.Visibility.Visible;
                    this.imgAct2.Visibility = System.Windows.Visibility.Visible;
                    this.imgAct3.Visibility = System.Windows.Visibility.Visible;

                    this.btnEmailSend.IsEnabled = true;                
                }
                else if (SelProduct.ActivationCount == 2)
                {
                    this.imgAct1.Visibility = System.Windows.Visibility.Visible;
                    this.imgAct2.Visibility = System.Windows.Visibility.Visible;
                }
                else if (SelProduct.ActivationCount == 1)
                {
                    this.imgAct1.Visibility = System.Windows.Visibility.Visible;
                }
                else if (SelProduct.ActivationCount == -1)
                {
                    this.txtActivationCount.Text = MLTranslateString("id_act_count_unknow");
                }

                // Removal is offered only when the product's activation key is enabled, whatever
                // the count.
                if (this.SelProduct.IsActivationKeyEnabled)
                {
                    this.btnRemoveActivation.IsEnabled = true;
                }
            }
        }

        //---------------------------------------------------------------------------

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            grMain.MouseLeftButtonDown -= title_MouseLeftButtonDown;

            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        //---------------------------------------------------

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // If a removal is still running, it is stopped before the dialog closes.
            BreakWorkThread();

            DialogResult = true;
        }

        public ShopProduct SelProduct
        {
            get { return m_selProduct; }
        }

        private void btnEmailSend_Click(object sender, RoutedEventArgs e)
        {
            string strText = "";
            if (SelProduct != null)
            {
                strText = SelProduct.GetAllProductActivationData();
            }
            SupportMail mail = new SupportMail();
            mail.Info = MLTranslateString("id_mailer_reset_act_info");
            mail.UserName = App.ShopModel.User.UserNameSupport;
            mail.UserEmailAddress = App.ShopModel.User.UserMail;
            mail.Subject = "Reset Activation Telrebex-Launcher";
            mail.StdBody = strText;

            MailForm mailWindow = new MailForm();
            mailWindow.IsReadOnlyStdTxt = true;
            mailWindow.DataContext = mail;
            mailWindow.Owner = App.m_mainWindow;
            bool? bRet = mailWindow.ShowDialog();

            // The edited name and address are written back only when the form still holds an
            // address. An empty address keeps the previous user values.
            if (mail.UserEmailAddress != "")
            {
                App.ShopModel.User.UserMail = mail.UserEmailAddress;
                App.ShopModel.User.UserNameSupport = mail.UserName;
            }
            btnOk.Content = MLTranslateString("id_ok");
        }

        private string MLTranslateString(string in_strID)
        {
            return aeroLang.MultiLanguageProvider.Instance.GetValue("MP", in_strID);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        //---------------------------------------------------


        private SActivationData CreateActivationData(ShopProduct in_prod)
        {
            // Copies product and user fields into the request for the registration call.
            // in_prod.User must not be null.
            SActivationData data = new SActivationData();

            data.UserRegData = in_prod.UserRegData;
            data.SerialNumber = in_prod.SerialNumber;
            data.ProductName = in_prod.ProductName;
            data.LocProdKey = in_prod.KeyLocalProd;
            data.ActivationKey = in_prod.KeyRegActProd;
            data.ArticleNumber = in_prod.ArticleNumber;
            data.Release = in_prod.Release;
            data.SubCategory = in_prod.SubCategory;
            data.EmailAddress = in_prod.User.UserMail;
            data.Gender = in_prod.User.UserGenderString;
            data.FirstName = in_prod.User.UserFirstName;
            data.LastName = in_prod.User.UserLastName;
            data.StreetAddress1 = in_prod.User.StreetAddress1;
            data.StreetAddress2 = in_prod.User.StreetAddress2;
            data.PostCode = in_prod.User.PostCode;
            data.City = in_prod.User.City;
            data.StateProvince = in_prod.User.StateProvince;
            data.Country = in_prod.User.Country;
            data.TelephoneNumber = in_prod.User.TelephoneNumber;
            data.FaxNumber = in_prod.User.FaxNumber;

            return data;
        }

        /// <summary>
        /// Body of the worker thread. The server removal comes first, and the local key is deleted
        /// only when the server answers "1" or "D". Any other answer leaves the local activation in
        /// place.
        /// </summary>
        private void RemoveActivation()
        {
            ShopProduct prod = SelProduct;
            if (prod == null)
            {
                return;
            }

            bool bRet = false;

            bool bDeleteSuccess = false;
            bool bRemSuccessLocaly = false;
            SActivationData actData = CreateActivationData(prod);
            if (m_callWebReg == null)
            {
                m_callWebReg = new CallWebReg();
            }
            m_callWebReg.Init(actData);
            m_callWebReg.RemoveCall();

            // inform count to local data
            SelProduct.ActivationCount = Convert.ToInt32(m_callWebReg.TestActCount);

            // lösche key lokal zweiter schritt
            string strTestRet = m_callWebReg.TestRemRet;
            if (strTestRet == "1" || strTestRet == "D")
            {
                bDeleteSuccess = true;
            }
            if (bDeleteSuccess)
            {
                bRemSuccessLocaly = App.ShopModel.RemoveActivationKey(prod);
            }

            bRet = (bDeleteSuccess && bRemSuccessLocaly);
            IsRemoveSuccess = bRet;
            // Reached on both outcomes, so the dialog is refreshed whether or not the removal
            // succeeded.
            EndWorkThread();
        }
        /// <summary>
        /// Shown after a failed removal. The body is the activation data under a fixed header and
        /// is read-only in the form. The subject differs from the one used by btnEmailSend_Click.
        /// </summary>
        private void ShowSendSupportMail()
        {
            string strText = "";
            if (SelProduct != null)
            {
                strText = this.SelProduct.GetAllProductActivationData(); 
            }

            string strSopportStdTxt = "Activation-Data\r\n";
            strSopportStdTxt += "----------------------------------------------------------\r\n";
            strSopportStdTxt += strText;

            SupportMail mail = new SupportMail();
            mail.Info = MLTranslateString("id_mailer_activation_error_info");
            mail.UserName = App.ShopModel.User.UserNameSupport;
            mail.UserEmailAddress = App.ShopModel.User.UserMail;
            mail.Subject = "Remove Activation Telrebex-Launcher";
            mail.StdBody = strSopportStdTxt;

            MailForm mailWindow = new MailForm();
            mailWindow.IsReadOnlyStdTxt = true;
            mailWindow.DataContext = mail;
            mailWindow.Owner = App.m_mainWindow;
            bool? bRet = mailWindow.ShowDialog();

            if (mail.UserEmailAddress != "")
            {
                App.ShopModel.User.UserMail = mail.UserEmailAddress;
                App.ShopModel.User.UserNameSupport = mail.UserName;
            }
        }
        /// <summary>
        /// Called from the worker thread. The UI work goes through Dispatcher.BeginInvoke because
        /// InitCtrls and the dialogs use WPF controls owned by the UI thread. On success it shows a
        /// short info message and relabels OK. On failure it shows an error message and then opens
        /// the support mail form.
        /// </summary>
        private void EndWorkThread()
        {
            m_workerThread = null;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(delegate()
            {
                this.InitCtrls();
                if (this.IsRemoveSuccess)
                {
                    ShortMsgDialog dlg = new ShortMsgDialog();
                    dlg.Owner = App.m_mainWindow;
                    dlg.MessageTxt = this.MLTranslateString("id_remove_activation_successfull_message");
                    dlg.MsgType = EMessageType.INFO;
                    dlg.WidthAdd = 100;
                    dlg.ShowTime = 2000;
                    dlg.ShowDialog();
                    btnOk.Content = MLTranslateString("id_ok");
                }
                else
                {
                    ShortMsgDialog dlg = new ShortMsgDialog();
                    dlg.Owner = App.m_mainWindow;
                    dlg.MessageTxt = this.MLTranslateString("id_remove_activation_error_message");
                    dlg.MsgType = EMessageType.ERROR;
                    dlg.WidthAdd = 200;
                    dlg.ShowTime = 5000;
                    dlg.ShowDialog();
                    ShowSendSupportMail();
                }
            }
            ));

        }
        /// <summary>
        /// Disables mail, remove and close while a removal runs, so a second request cannot start.
        /// InitCtrls later re-enables mail and remove by its own rules.
        /// </summary>
        private void BeginWorkThread()
        {
            this.btnEmailSend.IsEnabled = false;
            this.btnRemoveActivation.IsEnabled = false;
            this.btnClose.IsEnabled = false;
        }


        private void BreakWorkThread()
        {
            if (m_workerThread != null)
            {
                Thread.Sleep(100);
                m_workerThread.Abort();
                return;
            }
        }

        /// <summary>
        /// SelProduct must not be null here. The address must be non-empty and split into exactly
        /// two parts at '@'. For example, "a@b" passes, while "ab" (one part) and "a@b@c" (three
        /// parts) are rejected.
        /// </summary>
        private void btnRemoveActivation_Click(object sender, RoutedEventArgs e)
        {
            string strMail = SelProduct.User.UserMail;
            string[] splitElem = strMail.Split('@');

            if (strMail == "" || splitElem.Length!=2)
            {
                ShortMsgDialog dlg = new ShortMsgDialog();
                dlg.Owner = App.m_mainWindow;
                dlg.MessageTxt = this.MLTranslateString("id_failed_mail");
                dlg.MsgType = EMessageType.ERROR;
                dlg.WidthAdd = 200;
                dlg.ShowTime = 3000;
                dlg.ShowDialog();
                return;
            }         

            BeginWorkThread();
            
            m_workerThread = new Thread(new ThreadStart(RemoveActivation));
            m_workerThread.Start();

            do
            {            }
            while (!m_workerThread.IsAlive);
            Thread.Sleep(10);
        }

    }
}
