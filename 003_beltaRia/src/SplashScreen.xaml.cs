/*
 * Splash window that, once loaded, runs the application's ApplicationInitialize delegate
 * asynchronously and closes itself when that delegate completes. Its data context is
 * App.ShopModel. A check for a newer launcher version runs first, and any update dialog it opens
 * blocks until it is closed, so initialization cannot start before then. UpdateMessage and
 * DisableCancelButton route their work through the Dispatcher, so they can be called from the
 * initialization thread. Cancel closes the window and ends the process when ShopModel exists;
 * otherwise it sets the flag returned by BreakThreadMessage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using aeroInfo;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public sealed partial class SplashScreen : Window
    {
        /// <summary>
        /// Public backing field for IsBreak; within this class it is set to true only at the end of
        /// the cancel handler.
        /// </summary>
        public Boolean m_bBreak;

        public bool IsBreak
        {
            get { return m_bBreak; }
            set { m_bBreak = value; }
        }

        public SplashScreen()
        {
            InitializeComponent();
            this.DataContext = App.ShopModel;
  
            this.Loaded += new RoutedEventHandler(SplashScreen_Loaded);
            this.Unloaded += new RoutedEventHandler(SplashScreen_Unloaded);
        }

        /// <summary>
        /// The version string of the executing assembly is passed to UpdateLauncher.Init, and the
        /// update dialog is modal with the splash as its owner.
        /// </summary>
        private void SearchForUpdateLauncher()
        {
            string strVersioNr = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            aeroInfo.UpdateLauncher mLauncherUpdate = new aeroInfo.UpdateLauncher();

            mLauncherUpdate.Init(strVersioNr);

            if (mLauncherUpdate.CheckNewVersioNr())
            {
                UpdateSoftwareDialog diag = new UpdateSoftwareDialog();
                diag.Owner = this;
                diag.ShowDialog();
            }
        }
       

        private void SplashScreen_Loaded(object sender, RoutedEventArgs e)
        {
            System.IAsyncResult iar = null;

            grMain.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            // Failing to set the wait cursor is only written to the console and does not stop
            // loading.
            try
            {
                this.Cursor = Cursors.Wait;
            }
            catch (Exception ex)
            {
                
                Console.WriteLine(ex.ToString());
            }
            
            SearchForUpdateLauncher();
            // The callback runs on the thread that ran the delegate; EndInvoke completes the
            // asynchronous call and rethrows any exception from it, and Close is posted through
            // the Dispatcher because the window can only be touched on its UI thread.
            AsyncCallback mcallback = new AsyncCallback((IAsyncResult ar) =>
            {
                if(App.Current != null)
                    App.Current.ApplicationInitialize.EndInvoke(ar);

                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Invoker(() =>
                {
                    this.Close();
                }));
            });
   
            // The splash itself is passed as the delegate's argument, and the returned
            // IAsyncResult is not used afterwards.
            iar = App.Current.ApplicationInitialize.BeginInvoke(this, mcallback, null);



            e.Handled = true;

          
        }
        private void SplashScreen_Unloaded(object sender, RoutedEventArgs e)
        {
            // Handlers are detached and named controls cleared only if the XAML content was
            // loaded; btn_Cancel_Click also calls this method directly.
            if (_contentLoaded)
            {
                this.grMain.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.title_MouseLeftButtonDown);
                this.Loaded -= new System.Windows.RoutedEventHandler(this.SplashScreen_Loaded);
                this.Unloaded -= new System.Windows.RoutedEventHandler(this.SplashScreen_Unloaded);

                btn_Cancel = null;
                progressBarSplash = null;
                textSplashInfo = null;
            }
            // When called from btn_Cancel_Click the event arguments are null, so there is nothing
            // to mark as handled.
            if(e != null)
                e.Handled = true;
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// When ShopModel exists, Environment.Exit(0) ends the process and the following lines
        /// never run; without it, the window unloads itself manually and raises the break flag.
        /// </summary>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            
            if (App.ShopModel != null)
            {
                App.ShopModel.CloseWindow();
                System.Environment.Exit(0);
            }
            System.Threading.Thread.Sleep(1);

            SplashScreen_Unloaded(this, null);
            System.Threading.Thread.Sleep(1);
            m_bBreak = true;

        }

        /// <summary>
        /// The progress integer is assigned straight to the progress bar's Value, so it must fit
        /// the bar's range defined in XAML.
        /// </summary>
        public void UpdateMessage(string state, int progress)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Invoker(() =>
                {
                    textSplashInfo.Text = state;
                    progressBarSplash.Value = progress;
                }));
        }

        /// <summary>
        /// The argument is ignored; the result is just the current break flag.
        /// </summary>
        public bool BreakThreadMessage(bool in_bThreadFinished)
        {
            return IsBreak;
        }

        internal void DisableCancelButton()
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Invoker(() =>
                    {
                        btn_Cancel.IsEnabled = false;
                    }));
        }
}
}
