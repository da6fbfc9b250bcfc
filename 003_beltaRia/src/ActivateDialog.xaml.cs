/*
 * Runs the activation dialog for the product selected in the shop model, online or offline.
 * Online, a button press checks the connection flag, validates the registration data, fills
 * m_callWebReg and starts a worker whose manager runs the web call; when that call finishes, its
 * key, return text and count are passed to StartUpdateNewActivationKey. Offline, the key typed
 * into OfflineActivateDialog goes straight to StartUpdateNewActivationKey. That method starts a
 * second worker that runs the model's key update, and the update callback then sets the final
 * message and buttons. Worker-side code reaches the UI only through Dispatcher.BeginInvoke, and
 * the shared IsBreakWorkThread flag carries Cancel to both break callbacks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Threading;
using aeroLang;
using garneRix;
using garneRix.DataModel;
using aeroWeb;
using aeroManager;
using System.Drawing.Printing;

namespace beltaRia
{
    #region ActivateDialog

    /// <summary>
    /// Interaction logic for ActivateDialog.xaml
    /// </summary>
    public partial class ActivateDialog : Window
    {
        /// <summary>
        /// Chooses which loaded registration control the e-mail checks and focus moves read from.
        /// It starts true and keeps that value unless LoadUserRegDataCtrl finds a selected product.
        /// </summary>
        private bool m_bShortUserRegData = true;
        private LongUserRegDataCtrl longUserRegDataCtrl { get; set; }
        private ShortUserRegDataCtrl shortUserRegDataCtrl { get; set; }
        /// <summary>
        /// Replaced on every start; the thread body only builds a work-thread manager and calls Go
        /// on it.
        /// </summary>
        private Thread workerThread { get; set; }
        /// <summary>
        /// Break request shared between UI and worker side. Cancel and btnBreakWorkThread set it,
        /// BeginWorkThread clears it, and both break callbacks read it.
        /// </summary>
        public bool IsBreakWorkThread
        {
            get { return m_bBreakWorkThread; }
            set { m_bBreakWorkThread = value; }
        }
        private bool m_bBreakWorkThread { get; set; }
        /// <summary>
        /// A new manager is built on each worker run: Reset, then the break callback, then the
        /// thread function, then Go.
        /// </summary>
        private MWorkThreadManager m_workThreadManager { get; set; }
        /// <summary>
        /// Lives as long as the dialog. InitCallWebReg calls Init on it, its TestCall runs on the
        /// worker, and BreakGenerateProdActKeyThreadMessage reads TestKey, TestRet and TestActCount
        /// back from it.
        /// </summary>
        private CallWebReg m_callWebReg = new CallWebReg();
        // der etwas einfachere Weg mit den Delegates, eleganter ist mit Dispatcher parameterisiert
        private delegate void Invoker(); // auszufuehrende Methode falls das Ereigniss nicht im UI Thread ausgelost wird
        /// <summary>
        /// Casts DataContext on every read, so it stays null until the owner sets DataContext; most
        /// handlers here go through it.
        /// </summary>
        public ShopModel ShopModel
        {
            get { return ((ShopModel)DataContext); }
        }
        public ShopProduct SelProduct
        {
            get { return (ShopModel != null ? ShopModel.SelectedElement as ShopProduct : null); }
        }
        /// <summary>
        /// Taken from App.ShopModel in the constructor, not from DataContext.
        /// UpdateNewActivationKey runs its update method on this reference.
        /// </summary>
        private ShopModel m_tmpShopModel;

        #region Print Declaration
        /// <summary>
        /// Kept in fields because printDocument_PrintPage is called once per page and must keep
        /// reading the same reader where the previous page stopped.
        /// </summary>
        PrintDocument printDocument;
        StreamReader streamToPrint;
        System.Drawing.Font printFont;
        #endregion Print Declaration
        
        #region ActivateDialog

        public ActivateDialog()
        {
            m_tmpShopModel = App.ShopModel;

            InitializeComponent();
            
            // The header drag handler is added on Loaded and removed on Unloaded, so each
            // Loaded/Unloaded pair stays balanced.
            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
        }

        #endregion ActivateDialog

        #region LoadUserRegDataCtrl

        /// <summary>
        /// Adds exactly one registration control to GridUserRegData and binds it to App.ShopModel.
        /// UserRegData "long" gives the long form; any other value gives the short form. With no
        /// model or no ShopProduct selected, nothing is added. Each call adds another child, and it
        /// runs on every Loaded.
        /// </summary>
        private void LoadUserRegDataCtrl()
        {
            if (App.ShopModel != null)
            {
                ShopProduct prod = App.ShopModel.SelectedElement as ShopProduct;
                if (prod != null)
                {
                    if (prod.UserRegData == "long")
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

        #endregion LoadUserRegDataCtrl

        #region CheckPingTelrebex3

        /// <summary>
        /// Reads the InternetConnectionTelrebex3 flag of HomeElement instead of testing the
        /// connection itself. When the flag is false it shows the failure icon and a modal error
        /// message with ShowTime 2500; when it is true it hides the icon. It returns false when
        /// ShopModel is null.
        /// </summary>
        private bool CheckPingTelrebex3()
        {
            bool bInternetConnection = false;
            if (ShopModel != null)
            {
                ShopHome homeModel = ShopModel.HomeElement;
                if (!homeModel.InternetConnectionTelrebex3)
                {
                    imgInternetFailed.Visibility = Visibility.Visible;
                    ShortMsgDialog dlg = new ShortMsgDialog();
                    dlg.Owner = App.m_mainWindow;
                    dlg.MessageTxt = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_internet_connection_fail");
                    dlg.MsgType = EMessageType.ERROR;
                    dlg.WidthAdd = 400;
                    dlg.ShowTime = 2500;
                    dlg.ShowDialog();
                    bInternetConnection = false;
                }
                else
                {
                    bInternetConnection = true;
                    imgInternetFailed.Visibility = Visibility.Hidden;
                }
            }
            return bInternetConnection;
        }

        #endregion CheckPingTelrebex3

        #region this_Loaded, this_Unloaded

        /// <summary>
        /// Runs after InitializeComponent, so GridUserRegData exists. The result of the connection
        /// check is ignored here; only its icon and message matter.
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            headerBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            LoadUserRegDataCtrl();
            CheckPingTelrebex3();

            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a freshly built delegate works because delegate equality compares target
            // and method, not the instance.
            headerBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);

            if (e != null)
            {
                e.Handled = true;
            }
        }

        #endregion this_Loaded, this_Unloaded


        #region Window Mouse Event
        
        /// <summary>
        /// WindowStyle is None, so dragging the header border is the only way to move the window;
        /// DragMove needs the left button pressed, which this event provides.
        /// </summary>
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        #endregion Window Mouse Event

        #region Update New ActivationKey

        /// <summary>
        /// Runs on the UI thread: it is called from the generate callback's queued delegate and
        /// from the offline click. An empty key marks the product PRODUCT_FAIL, shows the returned
        /// text in red (id_CHK_FAIL when that text is empty) and enables Send Error. A non-empty
        /// key starts the update worker.
        /// </summary>
        public void StartUpdateNewActivationKey(string in_strNewActKey, string in_strActRetCallWebReg, string in_strActCountCallWebReg)
        {
            string strMessage = "";
            string strNewActKey = in_strNewActKey;
            string strActRetCall = in_strActRetCallWebReg;
            string strActCountCall = in_strActCountCallWebReg;
            int iActCount = 0;

            if (ShopModel != null && ShopModel.SelectedElement != null )
            {
                ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
                if ( prod != null )
                {
                    if (strNewActKey == "")
                    {
                        prod.PrStatus = PR_ACT_STATES.PRODUCT_FAIL;

                        if (strActRetCall == "")
                        {
                            strActRetCall = MLTranslateString("id_CHK_FAIL");
                        }
                        UpdateTxtMessage(strActRetCall, true);
                        btnSendError.IsEnabled = true;
                    }

                    // The count is clamped to 0..3 and negative values are ignored: "5" stores 3,
                    // "2" stores 2, "-1" leaves ActivationCount unchanged, and an empty string
                    // skips the step.
                    if (strActCountCall != "")
                    {
                        // Convert.ToInt32 throws FormatException for non-numeric text, and nothing
                        // in this method catches it.
                        iActCount = System.Convert.ToInt32(strActCountCall);
                        if ( iActCount >= 0 )
                        {
                            iActCount = (iActCount > 3) ? 3 : iActCount;
                            prod.ActivationCount = iActCount;
                        }
                    }
                    
                    // This sleep, like the one below, blocks the UI thread, so messages queued by
                    // UpdateTxtMessage paint only after the method returns.
                    Thread.Sleep(1000);

                    // The key is stored even when empty, because ActivateUpdateFinished reads
                    // KeyNewActProd to choose between the wrong-key and the finished outcome.
                    prod.KeyNewActProd = strNewActKey;
                    if (prod.KeyNewActProd != "")
                    {
                        strMessage = MLTranslateString("id_wait_for_finished_activate_update");
                        UpdateTxtMessage(strMessage, false);
                        Thread.Sleep(1000);

                        // BeginWorkThread only queues its button and progress changes; they take
                        // effect once this call returns to the dispatcher.
                        BeginWorkThread();
                        workerThread = new Thread( UpdateNewActivationKey ); 
                        workerThread.Start(); 
                        while ((workerThread.ThreadState & ThreadState.Unstarted) != 0); 
                        // The loop above spins until the new thread has started; this
                        // short sleep then gives the thread a moment more before the caller
                        // continues.
                        Thread.Sleep(10);      // Give the task time to start
                    }
                }
            }
        }

        /// <summary>
        /// Worker-thread body of the update step. It registers
        /// BreakUpdateNewActivationKeyThreadMessage and hands UpdateSelectedProductNewActivationKey
        /// of m_tmpShopModel to the manager. When m_tmpShopModel is null, no manager is created and
        /// no callback is registered.
        /// </summary>
        public void UpdateNewActivationKey()
        {
            if (m_tmpShopModel != null)
            {
                m_workThreadManager = new MWorkThreadManager();
                m_workThreadManager.Reset();
                m_workThreadManager.AddBreakThreadMessage( new DBreakThreadMessage( this.BreakUpdateNewActivationKeyThreadMessage ) );
                m_workThreadManager.SetThreadFunc( new ThreadStart( m_tmpShopModel.UpdateSelectedProductNewActivationKey ) );
                m_workThreadManager.Go();
            }
        }
        #endregion Update New ActivationKey

        #region Generat Prod-Act-Key
        
        /// <summary>
        /// Starts the online step the same way as the update step. The 500 ms sleep runs on the
        /// calling UI thread before the buttons are disabled.
        /// </summary>
        public void StartGenerateProdActKey()
        {
            Thread.Sleep(500);

            BeginWorkThread();
            workerThread = new Thread( TestCall ); 
            workerThread.Start(); 
            while ((workerThread.ThreadState & ThreadState.Unstarted) != 0); 
            Thread.Sleep(10);      // Give the task time to start
        }

        /// <summary>
        /// Worker body of the online step: the manager runs m_callWebReg.TestCall, and its break
        /// callback chains into the update step when the call finishes.
        /// </summary>
        public void TestCall()
        {
            m_workThreadManager = new MWorkThreadManager();
            m_workThreadManager.Reset();
            m_workThreadManager.AddBreakThreadMessage(new DBreakThreadMessage(this.BreakGenerateProdActKeyThreadMessage));
            m_workThreadManager.SetThreadFunc(new ThreadStart(this.m_callWebReg.TestCall));
            m_workThreadManager.Go();
        }

        /// <summary>
        /// Sets the same flag Cancel sets; the workers only notice it when a break callback next
        /// reads it.
        /// </summary>
        private void btnBreakWorkThread()
        {
            IsBreakWorkThread = true;
        }
        
        #endregion Generat Prod-Act-Key

        #region UpdateTxtMessage
        
        /// <summary>
        /// Can be called from any thread because the work is queued onto the dispatcher. Errors
        /// show in dark red and other messages in dark green. The text "Fertig" and an empty text
        /// leave the current message and color unchanged.
        /// </summary>
        public void UpdateTxtMessage( string state, bool error)
        {
            this.Dispatcher.BeginInvoke(  
                System.Windows.Threading.DispatcherPriority.Normal,  
                (Invoker)delegate()
                {
                    if (state != "Fertig" && state != "") // Check if not Okay
                    {
                        SolidColorBrush brush;
                        if (error)
                        {
                            brush = new SolidColorBrush(Colors.DarkRed);
                        }
                        else
                        {
                            brush = new SolidColorBrush(Colors.DarkGreen);
                        }
                        txtActitateMsg.Foreground = brush;
                        txtActitateMsg.Text = state;
                    }
                    
                    // Give the UI thread time to do what it needs to do.
                    Thread.Sleep(10);
           });
        }

        #endregion
        

        #region BreakUpdateNewActivationKeyThreadMessage

        /// <summary>
        /// The break flag is read once into bBreak, so the same value is queued and returned. When
        /// a break was requested or the argument is true, ActivateUpdateFinished is queued at
        /// Background priority. That places it behind already-pending Normal items, such as
        /// UpdateTxtMessage and BeginWorkThread delegates. Otherwise nothing is queued.
        /// </summary>
        public bool BreakUpdateNewActivationKeyThreadMessage( bool in_bThreadFinished )
        {
            bool bBreak = this.IsBreakWorkThread;
            if (bBreak || in_bThreadFinished) // Beenden weil ended
            {
                this.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new Invoker(delegate()
                                {
                                    // Freigeben der Resourcen
                                    ActivateUpdateFinished( bBreak );
                                }
                        )
                    );
            }
            return bBreak;
        }

        #endregion BreakUpdateNewActivationKeyThreadMessage

        #region ActivateUpdateFinished
        
        /// <summary>
        /// Three outcomes. On a break, the activation buttons are re-enabled and "aborted" shows in
        /// red. With a key and IsProtectStateFail, they are re-enabled and "wrong key" shows as an
        /// error. With a key and no failure, OK is enabled, the activation buttons stay disabled
        /// and "finished" shows in green. The return value is the error flag.
        /// </summary>
        public bool ActivateUpdateFinished( bool in_bUpdateBreak )
        {
            bool bError = in_bUpdateBreak;
            string strDummy = "";
            if ( bError )
            {
                EndWorkThread();
                strDummy = "id_process_abortet";
            }
            else if (ShopModel != null)
            {
                ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
                if (prod != null)
                {
                    if (prod.KeyNewActProd != "")
                    {
                        if (prod.IsProtectStateFail)
                        {
                            EndWorkThread();
                            strDummy = "id_wrong_activations_key";
                            bError = true;
                        }
                        else
                        {
                            EndUpdateWorkThreadOK();
                            strDummy = "id_activate_update_finished";
                        }
                    }
                }
            }
            string strMessage = MLTranslateString(strDummy);
            UpdateTxtMessage(strMessage, bError);
            

            return bError;
        }

        #endregion ActivateUpdateFinished

        #region BreakGenerateProdActKeyThreadMessage
        
        /// <summary>
        /// Reads the break flag once, like the update callback. The queued delegate shows "aborted"
        /// only on a break, always calls EndWorkThread, and starts the update step whenever the
        /// argument is true. So with both flags true, "aborted" is shown and the update still runs
        /// with the web results.
        /// </summary>
        public bool BreakGenerateProdActKeyThreadMessage(bool in_bThreadFinished)
        {
            bool bBreak = this.IsBreakWorkThread;
            if (bBreak || in_bThreadFinished) // Beenden weil ended
            {
                this.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new Invoker(delegate()
                    {
                        if (bBreak)
                        {
                            Thread.Sleep(10);
                            string strMessage = MLTranslateString("id_process_abortet");
                            UpdateTxtMessage(strMessage, bBreak);
                        }

                        // Freigeben der Resourcen
                        EndWorkThread();
                        
                        if (in_bThreadFinished)
                        {
                            // EndWorkThread has already queued re-enabling the buttons, and
                            // BeginWorkThread inside this call queues disabling them, both at
                            // Normal priority. They run in that order, so the buttons end up
                            // disabled while the update runs.
                            StartUpdateNewActivationKey(m_callWebReg.TestKey, m_callWebReg.TestRet, m_callWebReg.TestActCount);
                        }
                    }
                        )
                    );
            }
            return bBreak;
        }

        #endregion BreakGenerateProdActKeyThreadMessage

        #region WorkThread Begin/End


        /// <summary>
        /// Clears the break flag so an earlier Cancel does not stop the new run, disables OK and
        /// both activation buttons, and shows the busy bar. Because the work is queued, these
        /// changes appear after the current handler returns.
        /// </summary>
        private void BeginWorkThread()
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                (Invoker)delegate()
                {
                    this.IsBreakWorkThread = false;
                    this.btnOk.IsEnabled = false;
                    this.btnProdActKeyOnline.IsEnabled = false;
                    this.btnProdActKeyOffline.IsEnabled = false;
                
                   ShowRoundProgressCtrl( true );
                }
            );
        }

        /// <summary>
        /// Ends a failed or aborted run. It re-enables both activation buttons and hides the bar,
        /// and leaves OK as it is.
        /// </summary>
        private void EndWorkThread()
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                (Invoker)delegate()
                {
                    this.btnProdActKeyOnline.IsEnabled = true;
                    this.btnProdActKeyOffline.IsEnabled = true;

                    ShowRoundProgressCtrl( false );


                }
           );
        }

        /// <summary>
        /// Ends a successful update. OK becomes available, and the activation buttons stay off, so
        /// no second activation can be started from this dialog.
        /// </summary>
        private void EndUpdateWorkThreadOK()
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                (Invoker)delegate()
                {
                    this.btnOk.IsEnabled = true;
                    this.btnProdActKeyOnline.IsEnabled = false;
                    this.btnProdActKeyOffline.IsEnabled = false;

                    ShowRoundProgressCtrl( false );
                    
                    
                }
           );
        }

        /// <summary>
        /// The mail progress bar doubles as the busy indicator in indeterminate mode. This method
        /// touches it directly, so callers run it through the dispatcher.
        /// </summary>
        private void ShowRoundProgressCtrl( bool in_bShow )
        {
            if ( in_bShow )
            {
                pbSendMail.Visibility = Visibility.Visible;
                pbSendMail.IsIndeterminate = true;
            }
            else
            {
                pbSendMail.Visibility = Visibility.Hidden; 
                pbSendMail.IsIndeterminate = false; 
            }
        }
        #endregion
        #region KeyOnline


        /// <summary>
        /// Reads the e-mail text box of whichever control was loaded and accepts the text when
        /// splitting on '@' gives exactly two parts. "a@b" passes, "a@b@c" and "ab" fail, and "@"
        /// passes because it splits into two empty parts.
        /// </summary>
        private bool CheckEMailAddressFormat()
        {
            string strAddr = "";
            if (m_bShortUserRegData)
            {
                strAddr = shortUserRegDataCtrl.txtBoxEMail.Text;
            }
            else
            {
                strAddr = longUserRegDataCtrl.txtBoxEMail.Text;
            }
            
            string[] strTemp = strAddr.Split('@');
            if (strTemp.Length == 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears Send Error first, then runs the connection check, which may show its modal
        /// message. When the connection flag is false, the failure text is also written inline.
        /// Otherwise the product is validated, m_callWebReg is initialized and the online worker
        /// starts; the worker starts only when validation succeeds.
        /// </summary>
        private void btnProdActKeyOnline_Click(object sender, RoutedEventArgs e)
        {
            btnSendError.IsEnabled = false;

            if (ShopModel != null)
            {
                ShopHome homeModel = ShopModel.HomeElement;
                CheckPingTelrebex3();
                if (!homeModel.InternetConnectionTelrebex3)
                {
                    string strMessage = MLTranslateString("id_internet_connection_fail");
                    UpdateTxtMessage(strMessage, true);
                }
                else if (ShopModel.SelectedElement != null)
                {
                    ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
                    if (prod != null)
                    {
                        // Clearing the key keeps a key from an earlier run from being treated as
                        // this run's result in ActivateUpdateFinished.
                        prod.KeyNewActProd = "";

                        // Exist User-Data and Init CallWebReg
                        bool bInitOK = InitCallWebReg( prod );
                        if ( bInitOK )
                        {
                            StartGenerateProdActKey();
                        }
                    }
                }
            }

            e.Handled = true;
        }

        #endregion KeyOnline

        #region InitCallWebReg

        /// <summary>
        /// Collects problems into in_strMess and returns false whenever in_strMess ends up
        /// non-empty. bMand marks missing mandatory data and adds one generic "check required data"
        /// text at the end.
        /// </summary>
        private bool CheckActData(ShopProduct in_prod, ref string in_strMess)
        {
            bool bInitOK = true;
            bool bMand = false;

            // An empty stored address counts as missing without extra text. A non-empty one is
            // checked through CheckEMailAddressFormat, which reads the control's text box, not
            // in_prod.User.UserMail.
            if (in_prod.User.UserMail == "")
            {
                bMand = true;
            }
            else if (!CheckEMailAddressFormat())
            {
                bMand = true;
                in_strMess += MLTranslateString("id_failed_mail");
            }

            if (in_prod.SerialNumber == "")
            {
                bMand = true;
            }
            // These three checks set no bMand and add named entries instead, but any entry alone
            // is enough to fail the check.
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
                in_strMess += " Release "        + MLTranslateString("id_is_empty") + ",";
            }
            // For the long form, each field counts only when its Mandat flag is set; GENDER_CLOSED
            // counts as a missing gender.
            if (in_prod.UserRegData == "long")
            {
                ShopUser user = in_prod.User;
                if (user.IsGenderMandat)
                {
                    if (user.UserGender == ShopUser.EGender.GENDER_CLOSED)
                    {
                        bMand = true;
                    }
                }
                if (user.IsFirstNameMandat)
                {
                    if (user.UserFirstName == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsLastNameMandat)
                {
                    if (user.UserLastName == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsStreetAddress1Mandat)
                {
                    if (user.StreetAddress1 == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsStreetAddress2Mandat)
                {
                    if (user.StreetAddress2 == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsCityMandat)
                {
                    if (user.City == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsStateProvinceMandat)
                {
                    if (user.StateProvince == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsPostCodeMandat)
                {
                    if (user.PostCode == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsCountryMandat)
                {
                    if (user.Country == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsTelephoneNumberMandat)
                {
                    if (user.TelephoneNumber == "")
                    {
                        bMand = true;
                    }
                }
                if (user.IsFaxNumberMandat)
                {
                    if (user.FaxNumber == "")
                    {
                        bMand = true;
                    }
                }

            }

            // Example: an empty Release alone gives " Release <is_empty>,", and the trailing comma
            // is then replaced with a full stop. When the mandatory text comes last, whatever its
            // final character is gets replaced instead.
            if (bMand)
            {
                in_strMess += MLTranslateString("id_check_requered_data");
            }
            if (in_strMess != "")
            {
                if (in_strMess.Length > 1)
                {
                    in_strMess = in_strMess.Remove(in_strMess.Length - 1);
                    in_strMess += ".";
                }
                bInitOK = false;
            }

            return bInitOK;
        }

        /// <summary>
        /// Copies product and user fields one to one. Gender is taken from UserGenderString, not
        /// from the enum.
        /// </summary>
        private SActivationData CreateActivationData(ShopProduct in_prod)
        {
            SActivationData activationData = new SActivationData();
            
            activationData.UserRegData      = in_prod.UserRegData;
            activationData.SerialNumber     = in_prod.SerialNumber;
            activationData.ProductName      = in_prod.ProductName;
            activationData.LocProdKey       = in_prod.KeyLocalProd;
            activationData.ArticleNumber    = in_prod.ArticleNumber;
            activationData.Release          = in_prod.Release;
            activationData.SubCategory      = in_prod.SubCategory;
            activationData.EmailAddress     = in_prod.User.UserMail;
            activationData.Gender           = in_prod.User.UserGenderString;
            activationData.FirstName        = in_prod.User.UserFirstName;
            activationData.LastName         = in_prod.User.UserLastName;
            activationData.StreetAddress1   = in_prod.User.StreetAddress1;
            activationData.StreetAddress2   = in_prod.User.StreetAddress2;
            activationData.PostCode         = in_prod.User.PostCode;
            activationData.City             = in_prod.User.City;
            activationData.StateProvince    = in_prod.User.StateProvince;
            activationData.Country          = in_prod.User.Country;
            activationData.TelephoneNumber  = in_prod.User.TelephoneNumber;
            activationData.FaxNumber        = in_prod.User.FaxNumber;

            return activationData;
        }

        /// <summary>
        /// Validates the product. On success it calls Init on m_callWebReg and shows "activation
        /// runs" in green; on failure it shows the data-failure text followed by the collected
        /// details in red. The click handler starts the worker only when this returns true.
        /// </summary>
        private bool InitCallWebReg(ShopProduct in_prod)
        {
            bool bInitOK = true;
            string strDummy = "";

            bInitOK = CheckActData(in_prod, ref strDummy);
            
            if (bInitOK)
            {
                SActivationData activationData = CreateActivationData(in_prod);
                m_callWebReg.Init(activationData);
              
                strDummy = MLTranslateString("id_activation_runs");
            }
            else
            {
                strDummy = MLTranslateString("id_activate_data_fail") + " " + strDummy;
            }
            UpdateTxtMessage(strDummy, !bInitOK);
            
            return bInitOK;
        }


        #endregion InitCallWebReg

        #region MLTranslate

        private string MLTranslateString(string in_strID)
        {
            // Every lookup uses the "MP" section of the language provider, so the returned text
            // follows the current language.
            string strOut = MultiLanguageProvider.Instance.GetValue("MP", in_strID);
            
            return strOut;
        }
        #endregion MLTranslate

        #region OfflineActivate

        /// <summary>
        /// Validates like the online path but needs no connection. On success it marks the dialog
        /// busy and shows OfflineActivateDialog modally. An accepted dialog with IsOK hands the
        /// typed key to StartUpdateNewActivationKey, with empty return and count texts, and
        /// returns. Any other result or a SystemException leads to the abort message and re-enables
        /// the buttons.
        /// </summary>
        private void btnProdActKeyOffline_Click(object sender, RoutedEventArgs e)
        {
            bool bInitOK = true;

            string strDummy = "";
            btnSendError.IsEnabled = false;

            ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
            if (prod == null)
            {
                return;
            }

            // Check Mandatory fields
            bInitOK = CheckActData(prod, ref strDummy);
            
            if (bInitOK)
            {
                BeginWorkThread();
                strDummy = MLTranslateString("id_offline_activate_dlg_show");
                UpdateTxtMessage(strDummy, false);

                try
                {
                    OfflineActivateDialog dlgOffAct = new OfflineActivateDialog();
                    dlgOffAct.DataContext = this.DataContext;
                    dlgOffAct.Owner = App.m_mainWindow;
                    // Casting a null result would throw InvalidOperationException, a
                    // SystemException subclass, so the catch below would handle it and the abort
                    // path would follow.
                    bInitOK = (bool)dlgOffAct.ShowDialog();
                    if (bInitOK && dlgOffAct.IsOK)
                    {
                        string strNewActKey = dlgOffAct.txtActKey.Text;

                        // The "key empty" message is queued first. StartUpdateNewActivationKey
                        // then queues id_CHK_FAIL for the same empty key, and that later message
                        // is the one left showing.
                        if (strNewActKey == "")
                        {
                            strDummy = MLTranslateString("id_activation_key_empty");
                            UpdateTxtMessage(strDummy, true);
                        }

                        StartUpdateNewActivationKey(strNewActKey, "", "");
                        // This return skips both e.Handled and the final message update below.
                        return;
                    }
                }
                catch (SystemException exce)
                {
                    MessageBox.Show("SystemException" + exce.ToString(), "Error in btnProdActKeyOffline_Click");
                }

                // abort case
                strDummy = MLTranslateString("id_offline_activate_dlg_break");
                UpdateTxtMessage(strDummy, true);
                EndWorkThread();
            }
            else
            {
                strDummy = MLTranslateString("id_activate_data_fail") + " " + strDummy;
            }
            // On the abort path, the abort text is queued a second time, with the error color when
            // the dialog returned false. On failed validation, this shows the data-failure text
            // with its details in red.
            UpdateTxtMessage(strDummy, !bInitOK);

            e.Handled = true;
        }

        #endregion OfflineActivate

        #region PrintActivateData
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK, Cancel and the header close button all set DialogResult to true, so the caller
            // cannot tell them apart by the result.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The flag is only read when a break callback next runs. The short pause comes before
            // the dialog closes.
            this.IsBreakWorkThread = true;
            Thread.Sleep(10);

            DialogResult = true;
        }

        /// <summary>
        /// The string from SaveProductDataString is opened as a file path. PrintDocument.Print
        /// raises PrintPage synchronously until HasMorePages is false, so the reader can be closed
        /// right afterwards; it is closed whether or not a printer exists.
        /// </summary>
        private void btnPrintActivationData_Click(object sender, RoutedEventArgs e)
        {
            // get activation data
            if (ShopModel != null)
            {
                ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
                if (prod != null)
                {
                    string strDummy = ShopModel.SaveProductDataString(prod);

                    streamToPrint = new StreamReader(strDummy);
                    printFont = new System.Drawing.Font("Arial", 10);
                    printDocument = new PrintDocument();
                    printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
                    bool bHavePrinter = false;
                    int iAnzInstPrintr = PrinterSettings.InstalledPrinters.Count;
                    if (iAnzInstPrintr > 0)
                    {
                        bHavePrinter = true;
                    }

                    try
                    {
                        if (!bHavePrinter)
                        {
                            MessageBox.Show("not find installed printer!", "Error in btnPrintActivationData_Click");
                        }
                        else
                        {
                            printDocument.Print();
                        }
                    }
                    finally
                    {
                        streamToPrint.Close();
                        printFont.Dispose();
                        printDocument.Dispose();
                    }

                }
            }
        }
        
        private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
        {
            // Each call prints one page from the shared reader and starts where the previous page
            // stopped.
            float linesPerPage = 0;
            float yPos = 0;
            float leftMargin = 0;
            float topMargin = 0;
            int count = 0;
            String line = null;

            leftMargin = ev.MarginBounds.Left;
            topMargin = ev.MarginBounds.Top;
            line = null;

            // Example: a margin height of 900 with a font height of 16 gives 56.25. The loop runs
            // while count is below that, so count goes from 0 to 56 and up to 57 lines are printed
            // on the page.
            linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);

            while (count < linesPerPage &&
                   ((line = streamToPrint.ReadLine()) != null))
            {
                yPos = topMargin + (count * printFont.GetHeight(ev.Graphics));
                // Lines are drawn at a fixed x of 15. y advances by one font height per line,
                // starting at the top margin.
                ev.Graphics.DrawString(line, printFont, System.Drawing.Brushes.Black, 15, yPos);
                count++;
            }

            // When the loop stopped because the page was full, line still holds the last line
            // read, so another page is requested; the reader continues from its current position.
            if (line != null)
                ev.HasMorePages = true;
            else
                ev.HasMorePages = false;

        }

        /// <summary>
        /// Shows GetAllProductDataString in a modal preview owned by this dialog, not by the main
        /// window.
        /// </summary>
        private void btnShowActivationData_Click(object sender, RoutedEventArgs e)
        {
            ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
            if (prod != null)
            {
                string strDummy = prod.GetAllProductDataString();

                PreviewTextDialog txtPrvDlg = new PreviewTextDialog();
                txtPrvDlg.Owner = this;
                string strTitle = MLTranslateString("id_title_activation_data");
                txtPrvDlg.InitPreviewText(strDummy, strTitle);
                txtPrvDlg.ShowDialog();
            }    
        }

        private void btnShowPrivacyPolicy_Click(object sender, RoutedEventArgs e)
        {
            ShopHome homeModel = ShopModel.HomeElement;
            if (homeModel != null)
            {
                string strDummy = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
                // Builds the path from the working directory, not the executable's folder.
                // Example: working directory C:\app and language name "de" give
                // C:\app\aeroCom\res\de\PrivacyPolicy.txt.
                string strPath = Directory.GetCurrentDirectory() + @"\aeroCom\res\" + strDummy;
                string strPFileName = strPath + @"\" + "PrivacyPolicy.txt";
                // When the file is missing, nothing is shown.
                if (File.Exists(strPFileName))
                {
                    string strPrivacyInfo = "";
                    try
                    {
                        StreamReader myFile = new StreamReader(strPFileName);
                        strPrivacyInfo = myFile.ReadToEnd();
                        myFile.Close();
                    }
                    catch (IOException exc)
                    {
                        // A read failure is not reported separately; its exception text becomes
                        // the preview content.
                        strPrivacyInfo = exc.ToString();
                    }
                    string strTitle = MLTranslateString("id_show_privacy_policy");

                    PreviewTextDialog txtPrvDlg = new PreviewTextDialog();
                    txtPrvDlg.Owner = this;
                    txtPrvDlg.InitPreviewText(strPrivacyInfo, strTitle);
                    txtPrvDlg.ShowDialog();
                }

            } 
        }

        /// <summary>
        /// Same lookup and display as the privacy text, using InfoActData.txt and the info title.
        /// </summary>
        private void btnShowInfoActData_Click(object sender, RoutedEventArgs e)
        {
            ShopHome homeModel = ShopModel.HomeElement;
            if (homeModel != null)
            {
                string strDummy = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
                string strPath = Directory.GetCurrentDirectory() + @"\aeroCom\res\" + strDummy;
                string strAPFileName = strPath + @"\" + "InfoActData.txt";
                if (File.Exists(strAPFileName))
                {
                    string strActInfo = "";
                    try
                    {
                        StreamReader myFile = new StreamReader(strAPFileName);
                        strActInfo = myFile.ReadToEnd();
                        myFile.Close();
                    }
                    catch (IOException exc)
                    {
                        strActInfo = exc.ToString();
                    }
                    string strTitle = MLTranslateString("id_info_activation_data");

                    PreviewTextDialog txtPrvDlg = new PreviewTextDialog();
                    txtPrvDlg.Owner = this;
                    txtPrvDlg.InitPreviewText(strActInfo, strTitle);
                    txtPrvDlg.ShowDialog();
                }

            } 
        }

        #endregion PrintActivateData

        /// <summary>
        /// Puts the serial number stored in the model back into the box, replacing whatever was
        /// typed, then moves focus to the e-mail box of the loaded control.
        /// </summary>
        private void txtBoxSerNum_LostFocus(object sender, RoutedEventArgs e)
        {
            ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
            txtBoxSerNum.Text = prod.SerialNumber;
            if (m_bShortUserRegData)
            {
                shortUserRegDataCtrl.txtBoxEMail.Focus();
            }
            else
            {
                longUserRegDataCtrl.txtBoxEMail.Focus();
            }
        }

        #region Event's

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion

        /// <summary>
        /// Shows the history dialog modally on the same data. When it reports IsRemoveSuccess, the
        /// reset message appears in green.
        /// </summary>
        private void btnShowActivationHistrory_Click(object sender, RoutedEventArgs e)
        {
            ActivationHistoryDialog remDlg = new ActivationHistoryDialog();
            remDlg.DataContext = this.DataContext;
            remDlg.Owner = App.m_mainWindow;
            remDlg.ShowDialog();
            if (remDlg.IsRemoveSuccess)
            {
                string strDummy = MLTranslateString("id_reset_activation_msg");
                UpdateTxtMessage(strDummy, false);
            }
        }

        #region send Error
        /// <summary>
        /// The mail body is "Activation_Error = " plus the current message, a separator line and
        /// the product's activation data. When no product is selected, the activation data part is
        /// empty.
        /// </summary>
        private void btnSendError_Click(object sender, RoutedEventArgs e)
        {
            string strActData = "";
            if (SelProduct != null)
            {
                strActData = SelProduct.GetAllProductActivationData();
            }

            string strMessage = "Activation_Error = " + txtActitateMsg.Text + "\r\n";
            strMessage += "----------------------------------------------------------\r\n"; ;
            strMessage += strActData;

            SupportMail supportMail = new SupportMail();
            supportMail.Info = MLTranslateString("id_mailer_activation_error_info");
            supportMail.UserName = App.ShopModel.User.UserNameSupport;
            supportMail.UserEmailAddress = App.ShopModel.User.UserMail;
            supportMail.Subject = "Error Activation Telrebex-Launcher";
            supportMail.StdBody = strMessage;
            MailForm mDlg = new MailForm();
            mDlg.IsReadOnlyStdTxt = true;
            mDlg.DataContext = supportMail;
            mDlg.Owner = App.m_mainWindow;
            bool bRet = (bool)mDlg.ShowDialog();
            // Whatever the mail form returned, a non-empty address and its name are copied back
            // into App.ShopModel.User.
            if (supportMail.UserEmailAddress != "")
            {
                App.ShopModel.User.UserMail = supportMail.UserEmailAddress;
                App.ShopModel.User.UserNameSupport = supportMail.UserName;
            }
        }
        #endregion
    }
    #endregion ActivateDialog
}
