/*
 * Shows the activation state of the product selected in the shop model and lets the user remove an
 * activation or mail support about it. On load the selected element becomes the data context, and
 * InitCtrls sets the activation icons and buttons from ActivationCount and IsActivationKeyEnabled.
 * A remove click checks the user's mail address, and BeginWorkThread disables the buttons. A
 * worker thread then runs RemoveActivation, which calls the web registration object, stores the
 * returned count and, if the server accepts, removes the key from the shop model. EndWorkThread
 * queues the result back to the UI thread, rebuilds the controls, shows a message and, on failure,
 * opens the support mail form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using aeroWeb;
using garneRix.DataModel;
using aeroLang;
using System.Windows.Forms.Integration;
using garneRix;


namespace beltaRia
{
    ///////////////////////////////////////////////////////////////////////////////////////////////
    // ActivationHistoryDialog

    public partial class ActivationHistoryDialog : Window
    {
        /// <summary>
        /// Created on the first removal and reused for later removals from the same dialog; Init is
        /// called with fresh data before each call.
        /// </summary>
        private CallWebReg m_callWebReg = null;
        /// <summary>
        /// Set once in this_Loaded from the data context, and null when the data context holds no
        /// ShopProduct; InitCtrls and the mail handlers check for null.
        /// </summary>
        private ShopProduct m_selProduct = null;
        /// <summary>
        /// Shared across threads: the remove click sets it on the UI thread, EndWorkThread clears
        /// it on the worker thread, and BreakWorkThread reads it on the UI thread.
        /// </summary>
        private Thread m_workerThread = null;
        /// <summary>
        /// Written by the worker in RemoveActivation and read in EndWorkThread's queued delegate;
        /// the public property lets code holding the dialog read the outcome.
        /// </summary>
        private bool m_bRemoveSuccess = false;

        public bool IsRemoveSuccess
        {
            get
            {
                return m_bRemoveSuccess;
            }
            set
            {
                m_bRemoveSuccess = value;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public ActivationHistoryDialog()
        {
            InitializeComponent();
            // Loaded and Unloaded attach and detach the drag handler on grMain, so it exists only
            // while the window is in the visual tree.
            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            grMain.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            // A selected element replaces any data context set before showing; if it is not a
            // ShopProduct, the cast yields null and the data context becomes null.
            if (App.ShopModel.SelectedElement != null)
            {
                this.DataContext = App.ShopModel.SelectedElement as ShopProduct;
            }

            // Must run before InitCtrls, which reads everything through SelProduct.
            m_selProduct = this.DataContext as ShopProduct;
            InitCtrls();

            if (e != null)
            {
                e.Handled = true;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void InitCtrls()
        {
            // With no product, the controls keep their XAML state.
            if (SelProduct != null)
            {
                // Everything is reset to hidden and disabled first, because EndWorkThread calls
                // this again after a removal and a lower count must not leave icons from the
                // earlier count.
                imgAct1.Visibility = Visibility.Hidden;
                imgAct2.Visibility = Visibility.Hidden;
                imgAct3.Visibility = Visibility.Hidden;
            
                btnEmailSend.IsEnabled = false;
                btnRemoveActivation.IsEnabled = false;

                txtActivationCount.Text = Convert.ToString(SelProduct.ActivationCount);
                
                // A count of 3 or more shows all three icons and is the only case that enables the
                // support mail button. A count of 2 shows two icons with mail disabled, and -1
                // shows the translated "unknown" text instead of the number. A count of 0 or any
                // other negative value shows the number with no icons.
                if (SelProduct.ActivationCount >= 3)
                {
                    imgAct1.Visibility = Visibility.Visible;
                    imgAct2.Visibility = Visibility.Visible;
                    imgAct3.Visibility = Visibility.Visible;
                    btnEmailSend.IsEnabled = true;
                }
                else if (SelProduct.ActivationCount == 2)
                {
                    imgAct1.Visibility = Visibility.Visible;
                    imgAct2.Visibility = Visibility.Visible;
                }
                else if (SelProduct.ActivationCount == 1)
                {
                    imgAct1.Visibility = Visibility.Visible;
                }
                else if (SelProduct.ActivationCount == -1)
                {
                    txtActivationCount.Text = MLTranslateString("id_act_count_unknow");
                }

                // The remove button depends only on the key flag, not on the count.
                if (SelProduct.IsActivationKeyEnabled) 
                {
                    btnRemoveActivation.IsEnabled = true;
                }
            }
        }
        
        ///////////////////////////////////////////////////////////////////////////////////////////

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing with a new delegate instance works because delegate equality compares
            // target and method.
            grMain.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
            if (e != null)
            {
                e.Handled = true;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which is true inside this handler, so
            // pressing anywhere on grMain moves the window.
            this.DragMove();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnOk_Click(object sender, RoutedEventArgs e) 
        {
            // Any running worker is aborted first; setting DialogResult then closes the modal
            // dialog.
            BreakWorkThread();
            this.DialogResult = true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public ShopProduct SelProduct
        {
            get
            {
                return m_selProduct;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnEmailSend_Click(object sender, RoutedEventArgs e) 
        {
            // With no product, the mail body stays empty.
            string sAllData = "";

            if (SelProduct != null)
            {
                sAllData = SelProduct.GetAllProductActivationData();
            }
            
            SupportMail oSupportMail = new SupportMail();
            oSupportMail.Info = MLTranslateString("id_mailer_reset_act_info");
            oSupportMail.UserName = App.ShopModel.User.UserNameSupport;
            oSupportMail.UserEmailAddress = App.ShopModel.User.UserMail;
            oSupportMail.Subject = "Reset Activation Telrebex-Launcher";
            oSupportMail.StdBody = sAllData;

            MailForm oMailForm = new MailForm();
            oMailForm.IsReadOnlyStdTxt = true;
            oMailForm.DataContext = oSupportMail;
            oMailForm.Owner = App.m_mainWindow;
            // ShowDialog blocks until the mail form closes, so the address read below is the one
            // the user edited.
            bool bRet = oMailForm.ShowDialog().Value;

            // The edited name and address are written back to the user only when the address is
            // non-empty, so later mail forms here and in ShowSendSupportMail start prefilled.
            if (oSupportMail.UserEmailAddress != "")
            {
                App.ShopModel.User.UserMail = oSupportMail.UserEmailAddress;
                App.ShopModel.User.UserNameSupport = oSupportMail.UserName;
            }
            
            btnOk.Content = MLTranslateString("id_ok");
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private string MLTranslateString(string in_strID)
        {
            // Every translated string in this dialog comes from the "MP" section of the language
            // provider.
            return MultiLanguageProvider.Instance.GetValue("MP", in_strID);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private SActivationData CreateActivationData(ShopProduct in_prod)
        {
            // Flattens the product's registration keys and the user's address into one record for
            // the web call; it reads in_prod.User for every address field.
            SActivationData oActData = new SActivationData();
            oActData.UserRegData = in_prod.UserRegData;
            oActData.SerialNumber = in_prod.SerialNumber;

            // the following infos are for the mailer data
            oActData.ProductName = in_prod.ProductName;
            oActData.LocProdKey = in_prod.KeyLocalProd;
            oActData.ActivationKey = in_prod.KeyRegActProd;
            oActData.ArticleNumber = in_prod.ArticleNumber;
            oActData.Release = in_prod.Release;
            oActData.SubCategory = in_prod.SubCategory;

            // user infos
            oActData.EmailAddress = in_prod.User.UserMail;
            oActData.Gender = in_prod.User.UserGenderString;
            oActData.FirstName = in_prod.User.UserFirstName;
            oActData.LastName = in_prod.User.UserLastName;
            oActData.StreetAddress1 = in_prod.User.StreetAddress1;
            oActData.StreetAddress2 = in_prod.User.StreetAddress2;
            oActData.PostCode = in_prod.User.PostCode;
            oActData.City = in_prod.User.City;
            oActData.StateProvince = in_prod.User.StateProvince;
            oActData.Country = in_prod.User.Country;
            oActData.TelephoneNumber = in_prod.User.TelephoneNumber;
            oActData.FaxNumber = in_prod.User.FaxNumber;

            return oActData;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private bool CheckPingTelrebex3()
        {
            // Returns false when App.ShopModel is null, and in that case shows no message.
            bool bCanConnect = false;

            if (App.ShopModel != null)
            {
                ShopHome home = App.ShopModel.HomeElement;
                if (!home.InternetConnectionTelrebex3)
                {
                    // This runs on the worker thread, so the error box is posted to the
                    // dispatcher. BeginInvoke does not wait, so the method returns false while the
                    // message is still queued.
                    this.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Invoker( delegate
                    {
                        // show a message box
                        ShortMsgDialog msg = new ShortMsgDialog();
                        msg.Owner = App.m_mainWindow;
                        msg.MessageTxt = MultiLanguageProvider.Instance.GetValue("MP", "id_internet_connection_fail");
                        msg.MsgType = EMessageType.ERROR;
                        msg.WidthAdd = 400;
                        msg.ShowTime = 2500;
                        msg.ShowDialog();
                    }
                    ));
                    bCanConnect = false;
                }
                else
                {
                    bCanConnect = true;
                }
            }

            return bCanConnect;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void RemoveActivation()
        {
            // Reset so that a success from an earlier attempt does not make EndWorkThread report
            // success for this one.
            IsRemoveSuccess = false;

            if (CheckPingTelrebex3())
            {
                ShopProduct shopProd = SelProduct;

                // EndWorkThread here re-enables the buttons and reports an error, because
                // IsRemoveSuccess is still false. The return stops the trailing EndWorkThread from
                // running a second time.
                if (shopProd == null)
                {
                    EndWorkThread();
                    return;
                }

                bool bRet = false;
                bool bRet2 = false;
                bool bIsCalled = false;

                SActivationData oActData = CreateActivationData(shopProd);
                if (m_callWebReg == null)
                {
                    m_callWebReg = new CallWebReg();
                }
                m_callWebReg.Init(oActData);

                m_callWebReg.RemoveCall();

                // The count is stored before the result is checked, so InitCtrls shows the
                // server's count even when the removal fails.
                SelProduct.ActivationCount = Convert.ToInt32(m_callWebReg.TestActCount);

                string sActResult = m_callWebReg.TestRemRet;
                // Only "1" or "D" count as accepted; any other result leaves the key untouched and
                // IsRemoveSuccess false.
                if (sActResult == "1" || sActResult == "D")
                {
                    bIsCalled = true;
                }

			    if (bIsCalled)
                {
				    bRet2 = App.ShopModel.RemoveActivationKey(shopProd);
			    }

			    // Success needs both server acceptance and local key removal. For example, a
			    // server result of "1" with RemoveActivationKey returning false still gives the
			    // error message and the support mail form.
			    bRet = bIsCalled && bRet2;
                IsRemoveSuccess = bRet;
            }

            // also after a failed connection check, so the buttons come back and the error shows
            EndWorkThread();
        }
        
        ///////////////////////////////////////////////////////////////////////////////////////////

        private void ShowSendSupportMail()
        {
            // Runs on the UI thread inside EndWorkThread's delegate, after a failed removal. It
            // differs from the mail button handler in its info text, subject and body header.
            string sAllData = "";

            if (SelProduct != null)
            {
                sAllData = SelProduct.GetAllProductActivationData();
            }

            // The body is a header line and a dash separator, followed by the product's activation
            // data.
            string sContent = "Activation-Data\r\n";
            string sStdBody = sContent;
            sStdBody += "----------------------------------------------------------\r\n";
            sStdBody += sAllData;

            SupportMail oSupportMail = new SupportMail();
            oSupportMail.Info = MLTranslateString("id_mailer_activation_error_info");
            oSupportMail.UserName = App.ShopModel.User.UserNameSupport;
            oSupportMail.UserEmailAddress = App.ShopModel.User.UserMail;
            oSupportMail.Subject = "Remove Activation Telrebex-Launcher";
            oSupportMail.StdBody = sStdBody;

            MailForm oMailForm = new MailForm();
            oMailForm.IsReadOnlyStdTxt = true;
            oMailForm.DataContext = oSupportMail;
            oMailForm.Owner = App.m_mainWindow;
            bool bRet = oMailForm.ShowDialog().Value;

            if (oSupportMail.UserEmailAddress != "")
            {
                App.ShopModel.User.UserMail = oSupportMail.UserEmailAddress;
                App.ShopModel.User.UserNameSupport = oSupportMail.UserName;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void EndWorkThread()
        {
            // The field is cleared on the worker thread before the UI work is queued. BeginInvoke
            // returns at once, so the worker ends right after.
            m_workerThread = null;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(delegate
            {
                // Rebuilds the controls from the updated count and key flag, re-enabling the
                // action buttons these allow, and the close button.
                InitCtrls();
                // The close button, disabled by BeginWorkThread, is re-enabled only here;
                // InitCtrls restores the other two buttons as the new count and key flag allow.
                btnClose.IsEnabled = true;
                
                ShortMsgDialog msgBox = new ShortMsgDialog();
                msgBox.Owner = App.m_mainWindow;
                // Success keeps the 2000 ms display time; the error branch raises it to 5000 ms.
                msgBox.ShowTime = 2000;

                if (IsRemoveSuccess)
                {
                    msgBox.MsgType = EMessageType.INFO;
                    msgBox.WidthAdd = 100;
                    msgBox.MessageTxt = MLTranslateString("id_remove_activation_successfull_message");
                    msgBox.ShowDialog();
                    btnOk.Content = MLTranslateString("id_ok");
                }
                else
                {
                    msgBox.MsgType = EMessageType.ERROR;
                    msgBox.WidthAdd = 200;
                    msgBox.MessageTxt = MLTranslateString("id_remove_activation_error_message");
                    msgBox.ShowTime = 5000; 
                    msgBox.ShowDialog();

                    // ShowDialog blocks, so the support mail form opens only after the error
                    // message closes.
                    ShowSendSupportMail();
                }
            }));
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void BeginWorkThread()
        {
            // Only changes the UI: all three buttons are disabled so no second removal or close
            // can start while the worker runs.
            btnEmailSend.IsEnabled = false;
            btnRemoveActivation.IsEnabled = false;
            btnClose.IsEnabled = false;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void BreakWorkThread()
        {
            // read once: the worker clears the field when it ends, also during the sleep
            Thread workerThread = m_workerThread;
            if (workerThread != null)
            {
                // The 100 ms pause gives a worker close to its end time to finish before Abort is
                // called on the local copy.
                System.Threading.Thread.Sleep(100);
                workerThread.Abort();
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void btnRemoveActivation_Click(object sender, RoutedEventArgs e) 
        {
            // The address must be non-empty and split into exactly two parts on '@'. For example,
            // "a@b" passes, while "a@b@c" gives three parts and "ab" gives one, and both fail.
            string sMail = SelProduct.User.UserMail;
            string[] sCheck = sMail.Split(new char[]{'@'});
            if (sMail == "" || sCheck.Length != 2)
            {
                ShortMsgDialog msgBox = new ShortMsgDialog();
                msgBox.Owner = App.m_mainWindow;
                msgBox.MessageTxt = MLTranslateString("id_failed_mail");
                msgBox.MsgType = EMessageType.ERROR;
                msgBox.WidthAdd = 200;
                msgBox.ShowTime = 3000;
                msgBox.ShowDialog();

                return;
            }

            // The buttons are disabled before the thread starts, so the user cannot click again in
            // the meantime.
            BeginWorkThread();

            // start work thread
            Thread workerThread = m_workerThread = new Thread(new ThreadStart(this.RemoveActivation));
            // The field is assigned before Start, so BreakWorkThread can find the worker from the
            // moment it runs.
            workerThread.Start();

            // wait for thread is started; a worker that ends at once has cleared the field
            while ((workerThread.ThreadState & ThreadState.Unstarted) != 0) ;
            // A short pause after the thread leaves the unstarted state, before control returns to
            // the dispatcher.
            Thread.Sleep(10);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////
}
