/*
 * Main application window: it binds the shared ShopModel from App to the UI and keeps the element
 * tree, the ElementInfo panel and the model's selected element in step. Long product jobs start
 * from menu handlers, which lock the UI and start a worker thread. That thread builds a ProdInfo
 * or ProdUpdates and registers StatusBarUpdateMessage and a break callback with an
 * MWorkThreadManager. The break callbacks return the shared IsBreakWorkThread flag and queue the
 * UI restore on the dispatcher. A Win32 hook fits the maximized window to the nearest monitor's
 * work area, and the community labels swap lazily created controls into one page.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using aeroInfo;
using aeroManager;
using garneRix.DataModel;
using aeroLang;
using quateNo;
using aeroView;
using aeroWeb;
using System.Web;
using beltaRia.aeroConfJoystick;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Media;

namespace beltaRia
{
    public partial class MainWindow : Window, InternetConnectionEventListener
    {
        #region vars

        /// <summary>
        /// Preferred window size. SetWindowSize compares each value directly with the primary
        /// monitor size and takes the smaller one, so a 1366x768 screen gives 1100x768.
        /// </summary>
        private int          m_nWidth = 1100;
        private int          m_nHeight = 800;

        private ShopModel m_shopModel;
        /// <summary>
        /// Community label currently highlighted. UNDEF matches none of the four, so the next click
        /// on any community label passes its guard, including the forum label.
        /// </summary>
        private AeroCommunity m_selectCommunity = AeroCommunity.UNDEF;
        private OnlineForumCtrl m_onlineForumCtrl;
        private OnlineFacebookCtrl m_onlineFacebookCtrl;
        private OnlineTwitterCtrl m_onlineTwitterCtrl;
        private OnlineYoutubeCtrl m_onlineYoutubeCtrl;

        /// <summary>
        /// Product name from a start_product=... command-line argument. It stays empty when no such
        /// argument is given, and ShowStartProduct then selects nothing.
        /// </summary>
        private string m_startProduct = "";

        /// <summary>
        /// Cancel flag shared between the UI thread and the worker callbacks. It starts true, is
        /// reset to false when the status bar controls are shown for a new job, and is set to true
        /// by the stop button.
        /// </summary>
        private bool   m_bBreakWorkThread = true;
       

        /// <summary>
        /// Thread running the current product job. Each job start replaces it, and the worker
        /// methods use it to end their own thread.
        /// </summary>
        private Thread m_threadAeroInfo = null;

        #endregion  // vars 

        #region P/Invoke ---------------------------

        /// <summary>
        /// Mirrors the Win32 monitor info layout. As a class it is passed to GetMonitorInfo as a
        /// pointer that the call fills in, and cbSize has to be preset to the structure's size for
        /// that call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor = new RECT();
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            /// <summary>
            /// All four coordinates zero. ToString compares against it to print the short form.
            /// </summary>
            public static readonly RECT Empty = new RECT();
            /// <summary>
            /// Width is taken as an absolute value but Height is not: left 10, right 0 gives Width
            /// 10, while top 10, bottom 0 gives Height -10.
            /// </summary>
            public int Width
            {
                get { return Math.Abs(right - left); }
            }
            public int Height
            {
                get { return bottom - top; }
            }
            public int left, top, right, bottom;
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }
            /// <summary>
            /// True when either axis has zero or negative extent, so (0,0,0,5) is empty and so is
            /// (5,0,0,5).
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return left >= right || top >= bottom;
                }
            }
            public override string ToString()
            {
                if (this == Empty)
                {
                    return "RECT {Empty}";
                }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            public override bool Equals(object obj)
            {
                if (!(obj is RECT))
                {
                    return false;
                }
                return (this == ((RECT)obj));
            }

            /// <summary>Return the HashCode for this struct (not garanteed to be unique)</summary>
            public override int GetHashCode()
            {
                // Plain sum of the coordinates, so (0,0,1,2) and (3,0,0,0) share the hash 3.
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }

            /// <summary> Determine if 2 RECT are equal (deep compare)</summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                // Field-by-field comparison. Equals and ToString both rely on this operator.
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            /// <summary> Determine if 2 RECT are different(deep compare)</summary>
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }
        
        /// <summary>
        /// Fills the given MONITORINFO with the monitor and work-area rectangles. WmGetMinMaxInfo
        /// does not check the return value.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        /// <summary>
        /// WmGetMinMaxInfo calls it with flag 2, which selects the nearest monitor.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, Int32 flags);

        /// <summary>
        /// Layout of the data Windows passes by pointer with WM_GETMINMAXINFO. WmGetMinMaxInfo
        /// reads it and writes it back with Marshal, so the field order must match the native
        /// layout.
        /// </summary>
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };


        #endregion // P/Invoke -----------------------

        #region prop --------------------

        /// <summary>
        /// Read by both break callbacks, which run on the worker side, and written by the stop
        /// button and ShowWorkThreadStatusBarCtrls.
        /// </summary>
        public bool IsBreakWorkThread
        {
            get { return m_bBreakWorkThread; }
            set { m_bBreakWorkThread = value; }
        }

        #endregion // prop ---------------

        #region methods ---------------------
        /// <summary>
        /// Each dimension takes the smaller of the preferred size and the primary monitor size.
        /// </summary>
        private void SetWindowSize()
        {
            System.Drawing.Size actualScreenSize = System.Windows.Forms.SystemInformation.PrimaryMonitorSize;
            if (actualScreenSize.Height < m_nHeight)
            {
                this.Height = actualScreenSize.Height;
            }
            else
            {
                this.Height = m_nHeight;
            }

            if (actualScreenSize.Width < m_nWidth)
            {
                this.Width = actualScreenSize.Width;
            }
            else
            {
                this.Width = m_nWidth;
            }
        }

        /// <summary>
        /// The model is taken from App first, because InitDataModel binds it. Handlers are attached
        /// afterwards, and the job status bar controls start hidden.
        /// </summary>
        public MainWindow()
        {
            m_shopModel = App.ShopModel;
            SetWindowSize();
            InitializeComponent();
            InitDataModel();
            InitCommunityBtns();

            Loaded += this_Loaded;
            Unloaded += this_Unloaded;
            SourceInitialized += this_SourceInitialized;
            this.SizeChanged += MainWindow_SizeChanged;

            // hide status bar ctrls
            ShowWorkThreadStatusBarCtrls(false);
        }
        #endregion 

         public void MainWindow_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
             if (this.Height < this.MinHeight)
             {
                 this.Height = this.MinHeight;
             }
             if (this.Width < this.MinWidth)
             {
                 this.Width = this.MinWidth;
             }
        }

#region control ---------------

        /// <summary>
        /// Showing the controls widens the bar to 80 and the stop button to 16, and clears the
        /// cancel flag so that a new job is not treated as cancelled at once. Hiding collapses both
        /// to width 0 and leaves the flag as it is. The bar animates only while it is shown.
        /// </summary>
        private void ShowWorkThreadStatusBarCtrls(bool in_bShow)
        {
            if (in_bShow == true)
            {
                progBarWorkThread.Width = 80;
                btnBreakWorkThread.Width = 16;
                IsBreakWorkThread = false;
            }
            else
            {
                progBarWorkThread.Width = 0;
                btnBreakWorkThread.Width = 0;
            }
            progBarWorkThread.IsIndeterminate = in_bShow;
        }

        /// <summary>
        /// Prepares the UI for a job: it locks the tree, returns the selection to the home element,
        /// shows the progress controls, and disables both job menu items until EndAeroInfoThread
        /// re-enables them.
        /// </summary>
        private void StartAeroInfoThread()
        {
            treeElementTree.IsEnabled = false;
            m_shopModel.SelectedElement = m_shopModel.HomeElement;
            ElementInfo.UpdateSelectedElement(m_shopModel.SelectedElement);
            ShowWorkThreadStatusBarCtrls(true);
            miUpdateProductRegKeys.IsEnabled = false;
            miCheckForProductUpdates.IsEnabled = false;
        }

        /// <summary>
        /// Undoes StartAeroInfoThread. It is reached through the break callbacks' dispatcher
        /// actions, so it runs on the UI thread, and it expands the tree once the tree is enabled
        /// again.
        /// </summary>
        private void EndAeroInfoThread()
        {
            System.Threading.Thread.Sleep(10);
            treeElementTree.IsEnabled = true;
            treeElementTree.ExpandAll();
            ShowWorkThreadStatusBarCtrls(false);
            miUpdateProductRegKeys.IsEnabled = true;
            miCheckForProductUpdates.IsEnabled = true;
        }

        #endregion // control ---------------

        #region event handling ---------------------

        /// <summary>
        /// Wires the title and menu bars for dragging, registers the window for connection changes,
        /// and routes selection requests from both ElementInfo and the model to SelectElementDel.
        /// The start product is applied last, after these handlers are attached.
        /// </summary>
        private void this_Loaded(Object sender, RoutedEventArgs e)
        {
            titleBar.MouseLeftButtonDown += title_MouseLeftButtonDown;
            menuBar.MouseLeftButtonDown += title_MouseLeftButtonDown;
            Closed += this_Closed;
            InternetConnectionProvider.Instance.AddListener(this);
            ElementInfo.dSelectElement += new SelectElementDelegate(SelectElementDel);
            m_shopModel.dSelectElement += new garneRix.DataModel.SelectElementDelegate(SelectElementDel);

            ShowStartProduct();

            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// Scans every command-line argument, including the program path. Only arguments that split
        /// on '=' into exactly two parts count, so start_product=a=b is ignored, and the last
        /// matching argument wins. A name the model can't find leaves the selection unchanged.
        /// </summary>
        private void ShowStartProduct()
        {
            string[] values = System.Environment.GetCommandLineArgs();
            foreach (var value in values)
            {
                string[] splittedVal = value.Split('=');
                if (splittedVal.Length == 2)
                {
                    string key = splittedVal[0];
                    string argVal = splittedVal[1];
                    if (key == "start_product")
                    {
                        m_startProduct = argVal;
                    }
                }
            }
            if (m_startProduct != "" && m_shopModel != null)
            {
                ShopElement shopElement = m_shopModel.TryFindElementByName(m_startProduct);
                if (shopElement != null)
                {
                    SelectElementDel(shopElement);
                }
            }
        }

        /// <summary>
        /// Sets the model, the tree and the info panel to the same element, so a selection made
        /// from any source looks the same in all three.
        /// </summary>
        private void SelectElementDel(ShopElement in_shopElement)
        {
            m_shopModel.SelectedElement = in_shopElement;
            treeElementTree.SelectedItem = in_shopElement;
            ElementInfo.UpdateSelectedElement(m_shopModel.SelectedElement);
        }

        /// <summary>
        /// Detaches the bar, close, source and size handlers. The connection listener and the
        /// selection delegates stay registered.
        /// </summary>
        private void this_Unloaded(Object sender, RoutedEventArgs e)
        {
            titleBar.MouseLeftButtonDown -= title_MouseLeftButtonDown;
            menuBar.MouseLeftButtonDown -= title_MouseLeftButtonDown;
            Closed -= this_Closed;
            SourceInitialized -= this_SourceInitialized;
            this.SizeChanged -= MainWindow_SizeChanged;

            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// Closes the model and the connection provider, then ends the whole process with exit code
        /// 0, which also stops any worker thread still running.
        /// </summary>
        private void this_Closed(Object sender, EventArgs e)
        {
            m_shopModel.CloseWindow();
            InternetConnectionProvider.Instance.Close();
            System.Environment.Exit(0);
        }

        #region InternetConnection

        /// <summary>
        /// Queues the icon refresh on the window's dispatcher so it runs on the UI thread,
        /// whichever thread raises the notice. Any failure to queue is swallowed.
        /// </summary>
        public virtual void InternetConnectionChanged()
        { 
            Invoker invoke = delegate
            {
                imgInternetConnection.UpdateLayout();
            };

            try
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, invoke);
            }
            catch (Exception)
            {
            }
        }
        #endregion // internet

        #region title

        /// <summary>
        /// Lets the user move the window by dragging either the title bar or the menu bar.
        /// </summary>
        private void title_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        #endregion // title 

        #region init

        /// <summary>
        /// The window binds to the model, and the info panel binds to whichever element is selected
        /// at start-up.
        /// </summary>
        public void InitDataModel()
        {
            this.DataContext = m_shopModel;
            ElementInfo.ShopModel = m_shopModel;

            ElementInfo.DataContext = m_shopModel.SelectedElement;

            string launcherVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        #endregion // init

        #region menu

        private void appClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// Toggles between the maximized and normal states. The maximized bounds come from the
        /// WM_GETMINMAXINFO hook.
        /// </summary>
        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Maximized)
            {
                WindowState = System.Windows.WindowState.Normal;
            }
            else
            {
                WindowState = System.Windows.WindowState.Maximized;
            }
            if (e != null) e.Handled = true;
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
            if (e != null) e.Handled = true;
        }

        private void ShowAboutDialog(object sender, RoutedEventArgs e)
        {
            AboutDialog aboutDialog = new AboutDialog();
            aboutDialog.Owner = this;
            aboutDialog.ShowDialog();
            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// Help opens modeless with Show, unlike the About dialog, which is modal.
        /// </summary>
        private void ShowHelpDialog(object sender, RoutedEventArgs e)
        {
            HelpDialog helpDialog = new HelpDialog();
            helpDialog.Owner = this;
            helpDialog.Show();
            if (e != null) e.Handled = true;
        }

        #endregion // menu

        #region selection

        /// <summary>
        /// The model is updated first, and then the status text reads the name back from it. If the
        /// event has no new item, the text shows the name of the element that was already selected.
        /// </summary>
        private void OnSelectedItemChanged(object sender, RoutedTreeItemEventArgs<ShopElement> e)
        {
            SelectedElementChanged(e);
            string item = m_shopModel.SelectedElement.ElementName;
            txtMessageMain.Text = "Selected "+item;
            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// A null NewItem leaves the model and the info panel unchanged.
        /// </summary>
        private void SelectedElementChanged(RoutedTreeItemEventArgs<ShopElement> e)
        {
            if (e.NewItem != null)
            {
                m_shopModel.SelectedElement = e.NewItem;
                ElementInfo.UpdateSelectedElement(m_shopModel.SelectedElement);
            }
            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// Resets the selection to the model's home element without touching the tree's selected
        /// item.
        /// </summary>
        private void HomeSelected(object sender, RoutedEventArgs e)
        {
            m_shopModel.SelectedElement = m_shopModel.HomeElement;
            ElementInfo.UpdateSelectedElement(m_shopModel.SelectedElement);
            if (e != null) e.Handled = true;
        }

        #endregion // selection

        #region test

        /// <summary>
        /// Random walk for a parent: 0 to 2 steps, where the first picks a random top-level element
        /// and any later step a random child, stopping early at a leaf. A count of 0 leaves the
        /// parent null. A count of 2 picks a top-level element and then one of its children.
        /// </summary>
        private ShopElement CreateDummy(string element, ShopModel shopModel)
        {
            ShopElement parent = null;

            Random r = new Random();
            int count = r.Next(0, 3);
            for( int i = 0; i < count; i++ )
            {
                if (parent == null)
                {
                    int index = r.Next(0, shopModel.Elements.Count);
                    parent = shopModel.Elements[index];
                }
                else
                {
                    if (parent.SubElements.Count == 0) break;
                    int index = r.Next(0, parent.SubElements.Count);
                    parent = parent.SubElements[index];
                }
            }

            return new ShopElement(element, parent);
        }
        #endregion // test

        #region aero info

        /// <summary>
        /// Locks the UI, starts the worker, spins until the thread has left the Unstarted state,
        /// and then sleeps 10 ms before returning to the dispatcher.
        /// </summary>
        private void miUpdateProductRegKeys_Click(object sender, RoutedEventArgs e)
        {
            StartAeroInfoThread();
            m_threadAeroInfo = new Thread(UpdateProductRegKeys);
            m_threadAeroInfo.Start();
            while ((m_threadAeroInfo.ThreadState & System.Threading.ThreadState.Unstarted) != 0) ;

            // couse of bad execution time...
            System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// Runs on the worker thread. If Init fails, the break callback is told the job finished,
        /// so the UI gets restored and the categories refreshed, and then m_threadAeroInfo, which
        /// is this same thread, is aborted. On success the manager's request text is appended to
        /// ProdInfo's before Go.
        /// </summary>
        public void UpdateProductRegKeys()
        {
            ProdInfo prodInfo = new ProdInfo();
            if (prodInfo.Init(m_shopModel))
            {
                MWorkThreadManager workThreadManager = new MWorkThreadManager();
                prodInfo.RequestMessage = prodInfo.RequestMessage + workThreadManager.GetRequestMessage();
                workThreadManager.AddUpdateMessage(StatusBarUpdateMessage);
                workThreadManager.AddBreakThreadMessage(BreakUpdateProductRegKeysThreadMessage);
                workThreadManager.SetThreadFunc(prodInfo.UpdateProductRegKeys);

                workThreadManager.Go();
            }
            else
            {
                BreakUpdateProductRegKeysThreadMessage(true);
                //end work thread
                m_threadAeroInfo.Abort();
            }
        }        

        /// <summary>
        /// Only sets the flag. The job reacts when a break callback next reads the flag and returns
        /// it to its caller.
        /// </summary>
        private void btnBreakWorkThread_Click(object sender, RoutedEventArgs e)
        {
            IsBreakWorkThread = true;
        }

        #endregion // aero info

        #region delegate funcs

        /// <summary>
        /// Called from the worker. It queues the text and progress update on the dispatcher instead
        /// of touching the controls directly.
        /// </summary>
        public void StatusBarUpdateMessage(string state, int progress)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Invoker(() =>
            {
                txtMessageMain.Text = state;
                    progBarWorkThread.Value = progress;
                }));            
        }

        /// <summary>
        /// The flag is read once into bBreak so that the queued action and the return value agree
        /// even if the button is pressed meanwhile. When neither a break nor the end of the job
        /// applies, nothing is queued and false is returned. A break shows the translated abort
        /// text at progress 99 before the UI is restored.
        /// </summary>
        public bool BreakThreadMessage(bool in_bThreadFinished)
        {
            bool bBreak = IsBreakWorkThread;
            if (bBreak || in_bThreadFinished)
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Invoker(() =>
                    {
                        // breaking?
                        if (bBreak)
                        {
                            System.Threading.Thread.Sleep(10);
                            string strMsg = MLTranslateString("id_process_abortet");
                            StatusBarUpdateMessage(strMsg, 99);
                        }

                        EndAeroInfoThread();
                    }));

            return bBreak;
        }

        /// <summary>
        /// Same contract as BreakThreadMessage, but before restoring the UI it rebuilds the model's
        /// categories so install states reflect the updated registry keys. UpdateProductRegKeys
        /// uses this one.
        /// </summary>
        public bool BreakUpdateProductRegKeysThreadMessage(bool in_bThreadFinished)
        {
            bool bBreak = IsBreakWorkThread;
            if (bBreak || in_bThreadFinished)
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Invoker(() =>
                    {
                        // breaking?
                        if (bBreak)
                        {
                            System.Threading.Thread.Sleep(10);
                            string strMsg = MLTranslateString("id_process_abortet");
                            StatusBarUpdateMessage(strMsg, 99);
                        }


                        // refresh install state
                        if (m_shopModel != null)
                        {
                            m_shopModel.InitKategorien();
                        }
                        
                        EndAeroInfoThread();
                    }));

            return bBreak;
        }
        #endregion // delegate funcs

        #endregion

        /// <summary>
        /// Looks up the text for the ID in the "MP" section of the shared language provider.
        /// </summary>
        private string MLTranslateString(string in_strID)
        {
            return MultiLanguageProvider.Instance.GetValue("MP", in_strID);
        }

        private void miAppSettings_Click(object sender, RoutedEventArgs e)
        {
        }

        private void miAppAbout_Click(object sender, RoutedEventArgs e)
        {
            ShowAboutDialog(sender, e);
        }

        private void miAppHelp_Click(object sender, RoutedEventArgs e)
        {
            ShowHelpDialog(sender, e);
        }

        private void miLogin_Click(object sender, RoutedEventArgs e)
        {
            LoginDialog loginDialog = new LoginDialog();
            loginDialog.DataContext = m_shopModel;
            loginDialog.Owner = this;
            loginDialog.ShowDialog();
        }

        /// <summary>
        /// Position is relative to the monitor origin. For a monitor at (0,0,1920,1080) with a
        /// 40-pixel bar on the left, the work area is (40,0,1920,1080), so the window maximizes at
        /// (40,0) with size 1880x1080. If no monitor is found, the structure is written back
        /// unchanged.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            
            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);                  
            if (monitor != IntPtr.Zero)
            {                                 
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);                
                mmi.ptMaxSize.x = Math.Abs((rcWorkArea.right - rcWorkArea.left));
                mmi.ptMaxSize.y = Math.Abs((rcWorkArea.bottom - rcWorkArea.top));                
            }
                        
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// Only WM_GETMINMAXINFO is marked handled. For every other message handled stays false, so
        /// the 0 returned here is not used as a result.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024: /* WM_GETMINMAXINFO */                    
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }
            return (IntPtr)0;
        }

        /// <summary>
        /// The hook needs the native window handle, which exists only from SourceInitialized on.
        /// </summary>
        private void this_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
        }

        /// <summary>
        /// Creates and highlights the forum control, then resets the selection to UNDEF, so a later
        /// forum click still passes the guard in lbForum_Click.
        /// </summary>
        private void InitCommunityBtns()
        {
            SelectForum();
            m_selectCommunity = AeroCommunity.UNDEF;
        }

        /// <summary>
        /// Reuses an existing forum control. Unlike the other community handlers, it does not
        /// switch tcAeroPages to the community tab.
        /// </summary>
        private void SelectForum()
        {
            if (m_onlineForumCtrl == null)
            {
                m_onlineForumCtrl = new OnlineForumCtrl();
            }
            SelectCommunityButton(AeroCommunity.FORUM);
            pageCommunity.DataContext = m_onlineForumCtrl;
            pageCommunity.Header = "Forum";
        }

        private void lbForum_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_selectCommunity != AeroCommunity.FORUM)
            {
                SelectForum();
            }
        }

        /// <summary>
        /// Each community control is created on the first click and reused afterwards. A click on
        /// the community that is already selected does nothing.
        /// </summary>
        private void lbFacebook_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_selectCommunity != AeroCommunity.FACEBOOK)
            {
                if (m_onlineFacebookCtrl == null)
                {
                    m_onlineFacebookCtrl = new OnlineFacebookCtrl();
                }
                ClickCommunityButton(AeroCommunity.FACEBOOK);
                pageCommunity.DataContext = m_onlineFacebookCtrl;
                pageCommunity.Header = "Facebook";
            }
        }

        private void lbTwitter_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_selectCommunity != AeroCommunity.TWITTER)
            {
                if (m_onlineTwitterCtrl == null)
                {
                    m_onlineTwitterCtrl = new OnlineTwitterCtrl();
                }
                ClickCommunityButton(AeroCommunity.TWITTER);
                pageCommunity.DataContext = m_onlineTwitterCtrl;
                pageCommunity.Header = "Twitter";
            }
        }

        private void lbYouTube_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_selectCommunity != AeroCommunity.YOUTUBE)
            {
                if (m_onlineYoutubeCtrl == null)
                {
                    m_onlineYoutubeCtrl = new OnlineYoutubeCtrl();
                }
                ClickCommunityButton(AeroCommunity.YOUTUBE);
                pageCommunity.DataContext = m_onlineYoutubeCtrl;
                pageCommunity.Header = "Youtube";
            }
        }

        /// <summary>
        /// Switches to the community tab at index 1 before highlighting the label.
        /// </summary>
        private void ClickCommunityButton(AeroCommunity aeroCom)
        {
            if (tcAeroPages.SelectedIndex != 1)
            {
                tcAeroPages.SelectedIndex = 1;
            }
            SelectCommunityButton(aeroCom);
        }

        /// <summary>
        /// Each label is highlighted only when it matches aeroCom and reset otherwise, so at most
        /// one label is highlighted.
        /// </summary>
        private void SelectCommunityButton(AeroCommunity aeroCom)
        {
            m_selectCommunity = aeroCom;
            if (aeroCom == AeroCommunity.FORUM)
            {
                lbForum.SelectBitmapEffect();
            }
            else
            {
                lbForum.ResetBitmapEffect();
            }
            if (aeroCom == AeroCommunity.FACEBOOK)
            {
                lbFacebook.SelectBitmapEffect();
            }
            else
            {
                lbFacebook.ResetBitmapEffect();
            }
            if (aeroCom == AeroCommunity.TWITTER)
            {
                lbTwitter.SelectBitmapEffect();
            }
            else
            {
                lbTwitter.ResetBitmapEffect();
            }
            if (aeroCom == AeroCommunity.YOUTUBE)
            {
                lbYouTube.SelectBitmapEffect();
            }
            else
            {
                lbYouTube.ResetBitmapEffect();
            }            
        }

        /// <summary>
        /// The App.ShopModel check is only a guard; the path itself comes from the static
        /// GetFSXPath. The tool is started without waiting for it.
        /// </summary>
        private void miSeason_Click(object sender, RoutedEventArgs e)
        {
            bool bError = true;
            if (App.ShopModel != null)
            {
                string sFsxPath = ShopModel.GetFSXPath();
                if (Directory.Exists(sFsxPath))
                {
                    // The season tool is expected at <FSX path>\Telrebex\season.exe; any missing
                    // piece leads to the same error message.
                    string sAeroFolder = sFsxPath + "\\Telrebex";
                    string sSeasonExePath = sAeroFolder + "\\season.exe";
                    if (File.Exists(sSeasonExePath))
                    {
                        Process.Start(sSeasonExePath);
                        bError = false;
                    }
                }
            }
            if (bError == true)
            {
                string strMsg = MLTranslateString("id_missing_season");
                System.Windows.MessageBox.Show(strMsg, "Error in miSeason_Click");
            }
        }

        /// <summary>
        /// Opens the update dialog modally over App.m_mainWindow, with the shared model as its data
        /// context.
        /// </summary>
        private void miCheckForUpdates_Click(object sender, RoutedEventArgs e)
        {
            bool bResult = new UpdateSoftwareDialog { DataContext = m_shopModel, Owner = App.m_mainWindow }.ShowDialog().Value;
        }

        /// <summary>
        /// Same start sequence as the registry-key job, but the worker runs at below-normal
        /// priority.
        /// </summary>
        private void miCheckForProductUpdates_Click(object sender, RoutedEventArgs e)
        {
            StartAeroInfoThread();
            m_threadAeroInfo = new Thread(CheckForProductUpdates);
            m_threadAeroInfo.Priority = ThreadPriority.BelowNormal;
            m_threadAeroInfo.Start();
            while ((m_threadAeroInfo.ThreadState & System.Threading.ThreadState.Unstarted) != 0) ;

            // couse of bad execution time...
            System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// Runs on the worker thread and pairs with BreakThreadMessage, which does not refresh
        /// categories. If Init fails, the UI restore is queued and this same thread is then
        /// aborted.
        /// </summary>
        public void CheckForProductUpdates()
        {
            // check updates
            ProdUpdates prodUpdates = new ProdUpdates();
            if (prodUpdates.Init(m_shopModel))
            {
                aeroManager.MWorkThreadManager workThreadManager = new aeroManager.MWorkThreadManager();
                prodUpdates.RequestMessage = prodUpdates.RequestMessage + workThreadManager.GetRequestMessage();
                workThreadManager.AddUpdateMessage(StatusBarUpdateMessage);
                workThreadManager.AddBreakThreadMessage(BreakThreadMessage);
                workThreadManager.SetThreadFunc(prodUpdates.CheckForProductUpdates);

                workThreadManager.Go();
            }
            else
            {
                BreakThreadMessage(true);
                //end work thread
                m_threadAeroInfo.Abort();
                m_threadAeroInfo.Join();
            }
        }

        /// <summary>
        /// Opens the joystick configuration modally over this window.
        /// </summary>
        private void miConfJoystick_Click(object sender, RoutedEventArgs e)
        {
            ConfJoystickDlg conJoystickDlg = new ConfJoystickDlg();
            conJoystickDlg.Owner = this;
            conJoystickDlg.ShowDialog();
        }
    }
}
