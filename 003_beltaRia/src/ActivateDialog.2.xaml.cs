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
        // members

        // states
        private bool m_bShortUserRegData = true;

        // register data user states
        private ShortUserRegDataCtrl shortUserRegDataCtrl;
        private LongUserRegDataCtrl longUserRegDataCtrl;

        // worker thread
        private System.Threading.Thread workerThread = null;
        private bool m_bBreakWorkThread = false;

        // manager for work thread
        MWorkThreadManager m_workThreadManager = null;

        // call web registration ctrl
        private CallWebReg m_callWebReg = new CallWebReg();

        // attributes and operations

        // IsBreakWorkThread 
        public bool IsBreakWorkThread
        {
            get { return m_bBreakWorkThread; }
            set { m_bBreakWorkThread = value; }
        }

        private ShopModel m_tmpShopModel = null;

        // ShopModel
        public ShopModel ShopModel
        {
            // WPF lets only the UI thread read DataContext, so worker-thread code must use
            // m_tmpShopModel instead of this property.
            get { return (ShopModel)this.DataContext; }
        }
        // SelProduct
        public ShopProduct SelProduct
        {
            get 
            {
                if (ShopModel != null)
                {
                    return ShopModel.SelectedElement as ShopProduct;
                }
                return null; 
            }
        }

        // printing
        private PrintDocument printDocument;
        private StreamReader streamToPrint;
        private System.Drawing.Font printFont;


        // (de)constructor

        // ActivateDialog
        public ActivateDialog()
        {
            // Captured before InitializeComponent so the worker thread has a model reference it
            // can use without touching DataContext, which is bound to the UI thread.
            m_tmpShopModel = App.ShopModel;

            InitializeComponent();

            // patch: Loaded sometimes not enters?
            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
        }


        //
        // LoadUserRegDataCtrl 
        //
        private void LoadUserRegDataCtrl()
        {
            // Only a product whose UserRegData is exactly "long" gets the long form; any other
            // value, including empty, gets the short form. With no selected product neither
            // control is created and m_bShortUserRegData keeps its initial true.
            if (App.ShopModel != null)
            {
                ShopProduct prodSel = App.ShopModel.SelectedElement as ShopProduct;
                if (prodSel != null)
                {
                    if (prodSel.UserRegData == "long")
                    {
                        longUserRegDataCtrl = new LongUserRegDataCtrl();
                        longUserRegDataCtrl.DataContext = App.ShopModel;
                        GridUserRegData.Children.Add(longUserRegDataCtrl);
                        m_bShortUserRegData = false;
                    }
                    else
                    {
                        shortUserRegDataCtrl = new ShortUserRegDataCtrl();
                        shortUserRegDataCtrl.DataContext = App.ShopModel;
                        GridUserRegData.Children.Add(shortUserRegDataCtrl);
                        m_bShortUserRegData = true;
                    }
                }
            }
        }

        //
        // Check Internet
        //
        private void CheckInternet()
        {
            // On a failed connection the warning dialog is modal, so Loaded and the online-click
            // handler wait here until it closes.
            if (App.ShopModel.HomeElement.InternetConnection == false)
            {
                imgInternetFailed.Visibility = Visibility.Visible;

                // do information
                ShortMsgDialog dlg = new ShortMsgDialog();
                dlg.Owner = App.m_mainWindow;
                dlg.MessageTxt = MultiLanguageProvider.Instance.GetValue("MP", "id_internet_connection_fail");
                dlg.MsgType = EMessageType.ERROR;
                dlg.WidthAdd = 400;
                dlg.ShowTime = 2500;
                dlg.ShowDialog();
            }
            else
            {
                imgInternetFailed.Visibility = Visibility.Hidden;
            }
        }


        //
        // this_Loaded
        //
        private void this_Loaded(object sender, RoutedEventArgs e)
        {

            // drag
            headerBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            // The registration control must exist before any handler reads its txtBoxEMail field.
            LoadUserRegDataCtrl();

            CheckInternet();

            if (e != null)
            {
                e.Handled = true;
            }
        }

        //
        // this_Unloaded
        //
        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            // drag
            headerBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);

            if (e != null)
            {
                e.Handled = true;
            }
        }


        //
        // title_MouseLeftButtonDown
        //
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }


        //
        //  BreakUpdateNewActivationKeyThreadMessage
        //  break thread message
        //
        public bool BreakUpdateNewActivationKeyThreadMessage(bool in_bThreadFinished)
        {
            // Called by the work-thread manager; the return value tells the manager whether the
            // user asked to stop.
            bool bRet = IsBreakWorkThread;

            // The UI finish step is posted only on a requested stop or a finished thread;
            // BeginInvoke queues it on the UI thread and does not wait for it.
            if (bRet || in_bThreadFinished)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Invoker(delegate { ActivateUpdateFinished(bRet); }));
            }

            return bRet;
        }

        //
        // ActivateUpdateFinished 
        //
        public bool ActivateUpdateFinished(bool in_bUpdateBreak)
        {
            // failure activation key
            bool bTxtErr = in_bUpdateBreak;
            string strMess = "";
            if (bTxtErr)
            {
                // thread break or activations error
                EndWorkThread();
                strMess = "id_process_abortet";
            }
            else if (ShopModel != null)
            {
                ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
                if (prod != null && prod.KeyNewActProd != "")
                {
                    // A key was stored but the protection check rejected it, so this is reported
                    // as an error and OK stays disabled.
                    if (prod.IsProtectStateFail)
                    {
                        EndWorkThread();
                        strMess = "id_wrong_activations_key";
                        bTxtErr = true;
                    }
                    else
                    {
                        // Only this branch enables OK.
                        EndUpdateWorkThreadOK();
                        strMess = "id_activate_update_finished";
                    }
                }
            }


            // update message
            string txt = MLTranslateString(strMess);
            UpdateTxtMessage(txt, bTxtErr);

            return bTxtErr;
        }


        //
        //  BreakGenerateProdActKeyThreadMessage
        //  break thread message
        //
        public bool BreakGenerateProdActKeyThreadMessage(bool in_bThreadFinished)
        {
            bool bRet = IsBreakWorkThread;

            if (bRet || in_bThreadFinished)
            {
                // The body runs on the UI thread, so it may touch controls and start the next
                // step.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                     new Invoker(delegate
                     {
                         if (bRet)
                         {
                             System.Threading.Thread.Sleep(10);
                             string strMess = MLTranslateString("id_process_abortet");
                             UpdateTxtMessage(strMess, bRet);
                         }
                         EndWorkThread();

                         // start new product activation key update
                         if (in_bThreadFinished)
                         {
                             // Hands the key, return text and activation count collected by the
                             // web call on to the update step. This runs only when the thread
                             // finished, not when it was stopped.
                             StartUpdateNewActivationKey(m_callWebReg.TestKey,
                                                         m_callWebReg.TestRet,
                                                         m_callWebReg.TestActCount);
                         }
                     }
                      ));
            }

            return bRet;
        }


        //
        // StartUpdateNewActivationKey 
        // if stored already a 'KeyNewActProd' this key will overwritten
        public void StartUpdateNewActivationKey(string in_strNewActKey, 
                                                string in_strActRetCallWebReg,
                                                string in_strActCountCallWebReg)
        {
            // An existing KeyNewActProd is always replaced, even by an empty key.
            string strMess = "";
            string strNewActKey = in_strNewActKey;
            string strActRetCallWebReg = in_strActRetCallWebReg;
            string strActCountCallWebReg = in_strActCountCallWebReg;
            int actCount = 0;

            if (ShopModel != null && ShopModel.SelectedElement != null)
            {
                ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
                if (prod != null)
                {
                    // An empty key marks the product as failed and shows the web service's own
                    // text, or a generic text when that is empty too. Send error is enabled so the
                    // failure can be reported.
                    if (strNewActKey == "")
                    {
                        // failure activation key
                        prod.PrStatus = PR_ACT_STATES.PR_ACT_CHK_FAIL;

                        if (strActRetCallWebReg == "")
                        {
                            strActRetCallWebReg = MLTranslateString("id_CHK_FAIL");
                        }
                        UpdateTxtMessage(strActRetCallWebReg, true);

                        btnSendError.IsEnabled = true;
                    }

                    // The count is clamped to 0..3: "7" becomes 3, "2" stays 2, and "-1" is
                    // ignored. Text that is not a number makes Convert.ToInt32 throw
                    // FormatException.
                    if (strActCountCallWebReg != "")
                    {
                        actCount = Convert.ToInt32(strActCountCallWebReg);
                        if (actCount >= 0)
                        {
                            actCount = actCount > 3 ? 3 : actCount;
                            prod.ActivationCount = actCount;
                        }
                    }

                    // little interval
                    System.Threading.Thread.Sleep(1000);

                    // Set even when empty, so a failed call clears any earlier key; the worker
                    // below starts only for a non-empty key.
                    prod.KeyNewActProd = strNewActKey;

                    if (prod.KeyNewActProd != "")
                    {
                        // update infotext
                        strMess = MLTranslateString("id_wait_for_finished_activate_update");
                        UpdateTxtMessage(strMess, false);
                        System.Threading.Thread.Sleep(1000);

                        // start worker thread
                        BeginWorkThread();
                        this.workerThread = new System.Threading.Thread(UpdateNewActivationKey);
                        this.workerThread.Start();
                        // Spins until the new thread reports it is running, so the method returns
                        // only after the worker exists.
                        do
                        {} while (!this.workerThread.IsAlive);
                        Thread.Sleep(10);
                    }
                }
            }
        }


        //
        // UpdateNewActivationKey 
        // start thread to update new activation key
        public void UpdateNewActivationKey()
        {
            // Uses the model captured in the constructor because this method runs on the worker
            // thread.
            if (m_tmpShopModel != null)
            {
                // A new manager is created per run, and only the update break callback is
                // registered on it.
                m_workThreadManager = new MWorkThreadManager();
                m_workThreadManager.Reset();
                // register message functions
                m_workThreadManager.AddBreakThreadMessage(BreakUpdateNewActivationKeyThreadMessage);
                // register main function
                m_workThreadManager.SetThreadFunc(m_tmpShopModel.UpdateSelectedProductNewActivationKey);
                // go working!
                m_workThreadManager.Go();
            }
        }

        /// <summary>
        /// Starts the web call on a worker thread; BeginWorkThread only queues the UI changes,
        /// which run after the current handler returns.
        /// </summary>
        public void StartGenerateProdActKey()
        {
            // little interval
            System.Threading.Thread.Sleep(500);

            // start worker thread
            BeginWorkThread();
            this.workerThread = new System.Threading.Thread(TestCall);
            this.workerThread.Start();
            do
            {} while (!this.workerThread.IsAlive);
            Thread.Sleep(10);
        }


        //
        // TestCall 
        // 
        public void TestCall()
        {
            // The web call's results are read back from m_callWebReg in
            // BreakGenerateProdActKeyThreadMessage once the thread finishes.
            if (m_callWebReg != null)
            {
                m_workThreadManager = new MWorkThreadManager();
                m_workThreadManager.Reset();
                // register message functions
                m_workThreadManager.AddBreakThreadMessage(BreakGenerateProdActKeyThreadMessage);
                // register main function
                m_workThreadManager.SetThreadFunc(m_callWebReg.TestCall);
                // go working!
                m_workThreadManager.Go();
            }
        }


        //
        // breakWorkThread 
        //
        private void btnBreakWorkThread()
        {
            // The worker sees this flag only when the manager next calls a break message callback.
            IsBreakWorkThread = true;
        }


        //
        // UpdateTxtMessage
        //
        public  void UpdateTxtMessage(string state, bool error)
        {

            // Safe to call from any thread because the UI change is queued to the dispatcher.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, 
           
            new Invoker(delegate
                {
                    // "Fertig" and empty texts are not shown, so the previous message stays
                    // visible. Red marks an error and green marks progress or success.
                    if (state != "Fertig" && state != "")
                    {
                        // set forgraoud color
                        SolidColorBrush mySolidColorBrush = null;
                        if (error)
                        {
                            mySolidColorBrush = new SolidColorBrush(Colors.DarkRed);
                        }
                        else
                        {
                            mySolidColorBrush = new SolidColorBrush(Colors.DarkGreen);
                        }
                        this.txtActitateMsg.Foreground = mySolidColorBrush;
                        this.txtActitateMsg.Text = state;
                    }


                   System.Threading.Thread.Sleep(10);
                }));  
        }



        //
        // BeginWorkThread 
        //
        private void BeginWorkThread()
        {
 
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, 
           
            new Invoker(delegate
                       {
                           // The break flag is reset in the queued UI step, not at once, so a
                           // cancel set before this step runs is cleared.
                           IsBreakWorkThread = false;

                           btnOk.IsEnabled = false;
                           btnProdActKeyOnline.IsEnabled = false;
                           btnProdActKeyOffline.IsEnabled = false;

                           ShowRoundProgressCtrl(true);
                }));  
        }

        //
        // EndWorkThread 
        //
        private void EndWorkThread()
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,

            new Invoker(delegate
            {
                // OK is not re-enabled here; only EndUpdateWorkThreadOK enables it.
                btnProdActKeyOnline.IsEnabled = true;
                btnProdActKeyOffline.IsEnabled = true;

                ShowRoundProgressCtrl(false);
            }));
        }

        //
        // EndUpdateWorkThreadOK 
        //
        private void EndUpdateWorkThreadOK()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,

            new Invoker(delegate
            {
                // After a successful update the activation buttons stay off, so the same product
                // is not activated twice from this dialog.
                btnOk.IsEnabled = true;
                btnProdActKeyOnline.IsEnabled = false;
                btnProdActKeyOffline.IsEnabled = false;

                ShowRoundProgressCtrl(false);
            }));
        }

        //
        // show an unknown round progress control  
        //
        private void ShowRoundProgressCtrl(bool in_bShow)
        {
            if (in_bShow)
            {
                this.pbSendMail.Visibility = System.Windows.Visibility.Visible;
                this.pbSendMail.IsIndeterminate = true;
            }
            else
            {
                this.pbSendMail.Visibility = System.Windows.Visibility.Hidden;
                this.pbSendMail.IsIndeterminate = false;
            }            
        }


        /// <summary>
        /// Reads the e-mail text box of whichever form LoadUserRegDataCtrl created.
        /// </summary>
        private bool CheckEMailAddressFormat()
        {
            string strAdr = "";

            if (m_bShortUserRegData)
            {
                strAdr = shortUserRegDataCtrl.txtBoxEMail.Text;
            }
            else
            {
                strAdr = longUserRegDataCtrl.txtBoxEMail.Text;
            }

            // The only rule is exactly one '@': "a@b" and "@" pass, while "ab" and "a@b@c" fail.
            string[] split = strAdr.Split(new Char[] {'@'});

            if (split.Length == 2)
            {
                return true;
            }

            return false;
        }



        //
        // btnProdActKeyOnline_Click activation key by shop
        //
        private void btnProdActKeyOnline_Click(object sender, RoutedEventArgs e)
        {
            string strMess = "";

            // Send error is enabled again only when a new key attempt fails.
            this.btnSendError.IsEnabled = false;

            CheckInternet();

            if (ShopModel != null)
            {
                ShopHome homeEle = ShopModel.HomeElement;
                if (homeEle.InternetConnection == false)
                {
                    // stop
                    strMess = MLTranslateString("id_internet_connection_fail");
                    UpdateTxtMessage(strMess, true);
                }
                else if (ShopModel.SelectedElement != null)
                {
                    ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
                    if (prod != null)
                    {
                        // Clears the old key before validation, so a failed check still leaves the
                        // product without a key.
                        prod.KeyNewActProd = "";
                        bool bSynch = InitCallWebReg(prod);
                        if (bSynch)
                        {
                            StartGenerateProdActKey();
                        }
                    }
                }
            }
      
            e.Handled = true;
        }

        //
        // CheckActData 
        //
        private bool CheckActData(ShopProduct in_prod, ref string in_strMess)
        {
            // Texts are appended to in_strMess; any text at all makes the result false. Empty
            // mail, serial number or mandatory long-form fields only add the one required-data
            // text.
            bool bRet = true;
            bool bChk = false;

            if (in_prod.User.UserMail == "")
            {
                bChk = true;
            }
            else
            {
                // check e-mail address format!
                if (!CheckEMailAddressFormat())
                {
                    bChk = true;
                    in_strMess += MLTranslateString("id_failed_mail");
                }
            }

            if (in_prod.SerialNumber == "")
            {
                bChk = true;
            }

            // Local key, article number and release add their own texts, each ending in ',', but
            // do not set bChk.
            if (in_prod.KeyLocalProd == "")
            {
                in_strMess += " Local-Key " + MLTranslateString("id_is_empty") + ",";
            }

            if (in_prod.ArticleNumber == "")
            {
                in_strMess += " Article-Number " + MLTranslateString("id_is_empty") + ",";
            }

            if (in_prod.Release == "")
            {
                in_strMess += " Release " + MLTranslateString("id_is_empty") + ",";
            }

            // Mandatory-field flags are checked only for the long form.
            if (in_prod.UserRegData == "long")
            {
                ShopUser user = in_prod.User;

                if (user.IsGenderMandat)
                {
                    if (user.UserGender == ShopUser.EGender.EGEND_NONE)
                    {
                        bChk = true;
                    }
                }

                if (user.IsFirstNameMandat)
                {
                    if (user.UserFirstName == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsLastNameMandat)
                {
                    if (user.UserLastName == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsStreetAddress1Mandat)
                {
                    if (user.StreetAddress1 == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsStreetAddress2Mandat)
                {
                    if (user.StreetAddress2 == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsCityMandat)
                {
                    if (user.City == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsStateProvinceMandat)
                {
                    if (user.StateProvince == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsPostCodeMandat)
                {
                    if (user.PostCode == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsCountryMandat)
                {
                    if (user.Country == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsTelephoneNumberMandat)
                {
                    if (user.TelephoneNumber == "")
                    {
                        bChk = true;
                    }
                }

                if (user.IsFaxNumberMandat)
                {
                    if (user.FaxNumber == "")
                    {
                        bChk = true;
                    }
                }
            }

            if (bChk)
            {
                in_strMess += MLTranslateString("id_check_requered_data");
            }

            // The last character is replaced by '.', for example " Release is empty," becomes "
            // Release is empty.". This also drops the last character of the required-data text
            // when that text comes last.
            if (in_strMess != "")
            {
                if (in_strMess.Length > 1)
                {
                    in_strMess = in_strMess.Remove(in_strMess.Length - 1);
                    in_strMess += ".";
                }
                bRet = false;
            }

            return bRet;
        }

        //
        // CreateActivationData 
        //
        private SActivationData CreateActivationData(ShopProduct in_prod)
        {
            SActivationData actData = new SActivationData();

            actData.UserRegData = in_prod.UserRegData;
            actData.SerialNumber = in_prod.SerialNumber;
            actData.ProductName = in_prod.ProductName;
            actData.LocProdKey = in_prod.KeyLocalProd;
            actData.ArticleNumber = in_prod.ArticleNumber;
            actData.Release = in_prod.Release;
            actData.SubCategory = in_prod.SubCategory;
            actData.EmailAddress = in_prod.User.UserMail;
            actData.Gender = in_prod.User.UserGenderString;
            actData.FirstName = in_prod.User.UserFirstName;
            actData.LastName = in_prod.User.UserLastName;
            actData.StreetAddress1 = in_prod.User.StreetAddress1;
            actData.StreetAddress2 = in_prod.User.StreetAddress2;
            actData.PostCode = in_prod.User.PostCode;
            actData.City = in_prod.User.City;
            actData.StateProvince = in_prod.User.StateProvince;
            actData.Country = in_prod.User.Country;
            actData.TelephoneNumber = in_prod.User.TelephoneNumber;
            actData.FaxNumber = in_prod.User.FaxNumber;

            return actData;
        }

        //
        // InitCallWebReg 
        //
        private bool InitCallWebReg(ShopProduct in_prod)
        {
            bool bRet = true;
            string strMess = "";

            // Init runs only after the data passed the check; the status text is shown in either
            // case.
            bRet = CheckActData(in_prod, ref strMess);
            if (bRet)
            {
                SActivationData actData = CreateActivationData(in_prod);

                m_callWebReg.Init(actData);

                strMess = MLTranslateString("id_activation_runs");
            }
            else
            {
                strMess = MLTranslateString("id_activate_data_fail") + " " + strMess;
            }

            // update message
            UpdateTxtMessage(strMess, !bRet);

            return bRet;
        }

        //
        // MLTranslateString 
        //
        private string MLTranslateString(string in_strID)
        {
            return MultiLanguageProvider.Instance.GetValue("MP", in_strID);
        }
        

        //
        // btnActivation Click
        //
        private void btnProdActKeyOffline_Click(object sender, RoutedEventArgs e)
        {
            bool bRet = true;

            // init
            this.btnSendError.IsEnabled = false;

            string strMess = "";
            // ShopModel is not null-checked here, unlike the online handler.
            ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
            if (prod == null)
            {
                return;
            }

            // first check into register data
            bRet = CheckActData(prod, ref strMess);

            // synchronus part 
            if (bRet)
            {
                // Disables OK and the activation buttons while the offline dialog is open.
                BeginWorkThread();

                // update message
                strMess = MLTranslateString("id_offline_activate_dlg_show");
                UpdateTxtMessage(strMess, false);

                // show modal dialog
                try
                {
                    OfflineActivateDialog actdlg = new OfflineActivateDialog();
                    actdlg.DataContext = this.DataContext;
                    actdlg.Owner = App.m_mainWindow;
                    // ShowDialog returns a nullable bool, and .Value reads it directly.
                    bRet = actdlg.ShowDialog().Value;
                    if (bRet && actdlg.IsOK)
                    {
                        string strActOfflineKey = actdlg.txtActKey.Text;

                        // An empty key is still passed on, and StartUpdateNewActivationKey then
                        // marks the product as failed.
                        if (strActOfflineKey == "")
                        {
                            strMess = MLTranslateString("id_activation_key_empty");
                            UpdateTxtMessage(strMess, true);
                        }

                        // asynchron 
                        StartUpdateNewActivationKey(strActOfflineKey, "", "");
    
                        // Returns before the shared message and EndWorkThread below; the busy
                        // state ends when the update worker reports back.
                        return;
                    }
                }
                catch (SystemException se)
                {
                    System.Windows.MessageBox.Show("SystemException" + se.ToString(), "Error in btnProdActKeyOffline_Click");
                }

                // Reached when the offline dialog was cancelled or threw a SystemException.
                strMess = MLTranslateString("id_offline_activate_dlg_break");
                UpdateTxtMessage(strMess, true);
                EndWorkThread();
            }
            else
            {
                strMess = MLTranslateString("id_activate_data_fail") + " " + strMess;
            }
            // update message
            UpdateTxtMessage(strMess, !bRet);

            e.Handled = true;
        }

        //
        // btnOk_Click 
        //
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK, Cancel and the close button all set DialogResult to true.
            this.DialogResult = true;
        }

        //
        // btnCancel_Click 
        //
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Asks a running worker to stop before the dialog closes.
            this.IsBreakWorkThread = true;
            System.Threading.Thread.Sleep(10);

            this.DialogResult = true;
        }

        //
        // btnPrintActivationData_Click 
        //
        private void btnPrintActivationData_Click(object sender, RoutedEventArgs e)
        {
            ShopModel model = ShopModel;
            if (model != null)
            {
                ShopProduct prod = (ShopProduct)model.SelectedElement;
                if (prod != null)
                {
                    // The product data is saved to a file, and its path is read line by line by
                    // printDocument_PrintPage.
                    string strFile = model.SaveProductDataString(prod);

                    // print activation data
                    streamToPrint = new StreamReader(strFile);
                    printFont = new System.Drawing.Font("Arial", 10);
                    printDocument = new PrintDocument();
                    printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);

                    // check
                    bool bPrinter = false;
                    // With no installed printer the file is still opened and then closed without
                    // printing.
                    if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                    {
                        bPrinter = true;
                    }

                    if (bPrinter == false)
                    {
                        System.Windows.MessageBox.Show("not find installed printer!", "Error in btnPrintActivationData_Click");          
                    }
                    else
                    {
                        // print 
                        printDocument.Print();
                    }
                    // Print() returns after all pages have been produced, so closing the stream
                    // here comes after the last PrintPage call.
                    streamToPrint.Close();
                }
            }
        }

        //
        // printDocument_PrintPage
        //
        void printDocument_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float linesPerPage = 0;
            float yPos = 0;
            int count = 0;
            float topMargin = ev.MarginBounds.Top;
            string line = null;

            // Calculate the number of lines per page. 
            linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);

            // Print each line of the file. 
            while (count < linesPerPage &&
               ((line = streamToPrint.ReadLine()) != null)) 
            {
                // Each line is placed one font height below the previous one, starting at the top
                // margin; x is fixed at 15.
                yPos = topMargin + (count *
                   printFont.GetHeight(ev.Graphics));
                ev.Graphics.DrawString(line, printFont, System.Drawing.Brushes.Black,
                   new System.Drawing.PointF(15, yPos));
                count++;
            }

            // If more lines exist, print another page. 
            if (line != null)
                ev.HasMorePages = true;
            else
                ev.HasMorePages = false;
        }

        //
        // btnShowActivationData_Click 
        //
        private void btnShowActivationData_Click(object sender, RoutedEventArgs e)
        {
            ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
            if (prod != null)
            {
                // show activation data
                string strData = prod.GetAllProductDataString();

                PreviewTextDialog dlg = new PreviewTextDialog();
                dlg.Owner = this;
                string strHead = MLTranslateString("id_title_activation_data");
                dlg.InitPreviewText(strData, strHead);
                dlg.ShowDialog();
            }
        }


        //
        // btnShowPrivacyPolicy 
        //
        private void btnShowPrivacyPolicy_Click(object sender, RoutedEventArgs e)
        {
            ShopHome home = ShopModel.HomeElement;
            if (home != null)
            {
                string strCurLang = MultiLanguageProvider.Instance.GetCurLangName();
                string strCurrentDir = System.IO.Directory.GetCurrentDirectory();
                // The path is built from the process's current directory, not the program folder,
                // and uses the current language name as a subfolder.
                string strDir = strCurrentDir + "\\aeroCom\\res\\" + strCurLang;
                string strInfoActFile = strDir + "\\PrivacyPolicy.txt";
                // When the file is missing, nothing is shown.
                if (File.Exists(strInfoActFile))
                {
                    // read date
                    string strData = "";
                    StreamReader streamRead;
                    try
                    {
                        streamRead = new StreamReader(strInfoActFile);
                        strData = streamRead.ReadToEnd();
                        streamRead.Close();
                    }
                    catch (IOException exc)
                    {
                        // A read error shows the exception text in the preview instead of the
                        // policy.
                        strData = exc.ToString();
                    }

                    string strHead = MLTranslateString("id_show_privacy_policy");

                    PreviewTextDialog dlg = new PreviewTextDialog();
                    dlg.Owner = this;
                    dlg.InitPreviewText(strData, strHead);
                    dlg.ShowDialog();
                }
            }
        }

        //
        // btnShowInfoActData 
        //
        private void btnShowInfoActData_Click(object sender, RoutedEventArgs e)
        {
            ShopHome home = ShopModel.HomeElement;
            if (home != null)
            {
                string strCurLang = MultiLanguageProvider.Instance.GetCurLangName();
                string strCurrentDir = System.IO.Directory.GetCurrentDirectory();
                string strDir = strCurrentDir + "\\aeroCom\\res\\" + strCurLang;
                string strInfoActFile = strDir + "\\InfoActData.txt";
                if (File.Exists(strInfoActFile))
                {
                    // read date
                    string strData = "";
                    StreamReader streamRead;
                    try
                    {
                        streamRead = new StreamReader(strInfoActFile);
                        strData = streamRead.ReadToEnd();
                        streamRead.Close();
                    }
                    catch (IOException exc)
                    {
                        strData = exc.ToString();
                    }

                    string strHead = MLTranslateString("id_info_activation_data");

                    PreviewTextDialog dlg = new PreviewTextDialog();
                    dlg.Owner = this;
                    dlg.InitPreviewText(strData, strHead);
                    dlg.ShowDialog();
                }
            }
        }

        //
        // txtBoxSerNum_LostFocus back serial number
        //
        private void txtBoxSerNum_LostFocus(object sender, RoutedEventArgs e)
        {
            ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
            // Leaving the box puts the model's serial number back, replacing whatever was typed
            // that the model did not take, and then moves focus to the e-mail box.
            this.txtBoxSerNum.Text = prod.SerialNumber;
            if (this.m_bShortUserRegData)
            {
                shortUserRegDataCtrl.txtBoxEMail.Focus();
            }
            else
            {
                longUserRegDataCtrl.txtBoxEMail.Focus();
            }
        }

        //
        // btnClose_Click 
        //
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        //
        // btnShowActivationHistrory_Click 
        //
        private void btnShowActivationHistrory_Click(object sender, RoutedEventArgs e)
        {
            ActivationHistoryDialog dlg = new ActivationHistoryDialog();
            dlg.DataContext = this.DataContext;
            dlg.Owner = App.m_mainWindow;
            dlg.ShowDialog();
            // Shows a message only when the history dialog reports a successful removal.
            if (dlg.IsRemoveSuccess)
            {
                string strMess = MLTranslateString("id_reset_activation_msg");
                UpdateTxtMessage(strMess, false);
            }
        }


        //
        // btnSendError_Click 
        //
        private void btnSendError_Click(object sender, RoutedEventArgs e)
        {
           string strData = "";
            // Without a selected product the mail body holds only the current status text.
            ShopProduct prod = SelProduct;
            if (prod != null)
            {
                // get activation data
                strData = prod.GetAllProductActivationData();
            }

            // product activation error message
            string strBody = "Activation_Error = " + this.txtActitateMsg.Text + "\r\n";
            strBody += "----------------------------------------------------------\r\n";
            strBody += strData;

            // Mail form data
            SupportMail sma = new SupportMail();

            // into data file
            sma.Info = MLTranslateString("id_mailer_activation_error_info"); 
            sma.UserName = App.ShopModel.User.UserNameSupport;
            sma.UserEmailAddress = App.ShopModel.User.UserMail;
            sma.Subject = "Error Activation Telrebex-Launcher";
            sma.StdBody = strBody;
 
            MailForm dlg = new MailForm();
            dlg.IsReadOnlyStdTxt = true;
            dlg.DataContext = sma;
            dlg.Owner = App.m_mainWindow;
            bool bRet = dlg.ShowDialog().Value;
            // The address and name from the mail form are saved to the user only when the address
            // is not empty; the dialog result is not checked.
            if (sma.UserEmailAddress != "")
            {
                App.ShopModel.User.UserMail = sma.UserEmailAddress;
                App.ShopModel.User.UserNameSupport = sma.UserName;
            }
        }
    }
}
