/*
 * A custom-chrome help window that hosts a browser showing a local help page in the user's
 * language. The constructor registers the window for language changes and navigates at once.
 * Language callbacks rebuild the page URL and reload only on a real change. The title bar drags
 * the window, and its buttons minimise, toggle maximise and close. After the native handle exists,
 * a window-procedure hook answers WM_GETMINMAXINFO so that a maximised window fills the work area
 * of the monitor it is on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using aeroLang;
using garneRix;

namespace beltaRia
{
    public partial class HelpDialog : System.Windows.Window, aeroLang.IEventListener
    {
        #region members

        /// <summary>
        /// Both paths are resolved against the process's current directory when the dialog is
        /// created, not against the executable's folder.
        /// </summary>
        private string m_strUriDe = System.IO.Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\index_de.html";
        private string m_strUriEn = System.IO.Directory.GetCurrentDirectory() + "\\aeroCom\\res\\htdocs\\index_en.html";
        /// <summary>
        /// Set only by UpdateURL; GoHome navigates to it.
        /// </summary>
        private System.Uri m_urlHome;
        /// <summary>
        /// Starts as "", so the first LanguageChange treats any non-empty language name as a
        /// change.
        /// </summary>
        private string m_strCultLanguage = "";

        #endregion


        #region window properties

        public string CultLanguage
        {
            get { return this.m_strCultLanguage; }
            set { this.m_strCultLanguage = value; }
        }

        /// <summary>
        /// Reloads only when the language really changed; exceptions are swallowed so the callback
        /// never throws back into the provider.
        /// </summary>
        public virtual void InformCultureChanged()
        {
            try
            {
                bool bLangChange = LanguageChange();
                if (bLangChange == true)
                {
                    this.GoHome();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the news controls, English has its own page, and anything other than "de" falls
        /// back to it; for example, "fr" gives index_en.html.
        /// </summary>
        private void UpdateLanguageURL()
        {
            switch (CultLanguage)
            {
                case "en":
                    UpdateURL("en"); break;
                case "de":
                    UpdateURL("de"); break;
                default:
                    UpdateURL("en"); break;
            }
        }

        /// <summary>
        /// Stores the provider's current language and rebuilds the URL only when it differs from
        /// the stored one.
        /// </summary>
        private bool LanguageChange()
        {
            string strTemp = CultLanguage;
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();

            if (strTemp != CultLanguage)
            {
                UpdateLanguageURL();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unknown codes also end at the English page, so m_urlHome is always set after a call.
        /// </summary>
        private void UpdateURL(string in_strLanguage)
        {
            if (in_strLanguage == "en")
            {
                this.m_urlHome = new Uri(m_strUriEn);
                return;
            }

            if (in_strLanguage == "de")
            {
                this.m_urlHome = new Uri(m_strUriDe);
                return;
            }

            this.m_urlHome = new Uri(m_strUriEn);
        }

        /// <summary>
        /// Always navigates at startup, unlike the base news control.
        /// </summary>
        private void StartGoHome()
        {
            CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            UpdateLanguageURL();
            GoHome();
        }

        /// <summary>
        /// Uri equality compares addresses, so an unchanged page is not reloaded.
        /// </summary>
        private void GoHome()
        {
            try
            {
                if (this.m_webBrowser.Url != this.m_urlHome)
                {
                    this.m_webBrowser.Navigate(this.m_urlHome);
                }
            }
            catch (UriFormatException)
            {
            }
        }

        #endregion


        #region initialization and destruction

        /// <summary>
        /// InitializeComponent creates m_webBrowser, so it must run before StartGoHome.
        /// SourceInitialized is subscribed here, before the window is shown, so the hook is added
        /// as soon as the handle exists.
        /// </summary>
        public HelpDialog()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(this_Loaded);
            Unloaded += new RoutedEventHandler(this_Unloaded);
            SourceInitialized += new EventHandler(this_SourceInitialized);

            DataContext = App.ShopModel;

            MultiLanguageProvider.Instance.AddListener(this);
            StartGoHome();
        }

        /// <summary>
        /// Attaches the drag handler on Loaded and detaches it on Unloaded, so it is hooked only
        /// while the window is in use.
        /// </summary>
        void this_Loaded(object sender, RoutedEventArgs e)
        {
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            if (e != null)
            {
                e.Handled = true;
            }
        }

        void this_Unloaded(object sender, RoutedEventArgs e)
        {
            titleBar.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
            if (e != null)
            {
                e.Handled = true;
            }
        }
        #endregion


        #region eventhandling

        /// <summary>
        /// DragMove requires the left button to be down, which holds inside this
        /// MouseLeftButtonDown handler.
        /// </summary>
        void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            e.Handled = true;
        }
        /// <summary>
        /// Toggles between maximised and normal; maximised size is bounded by WmGetMinMaxInfo.
        /// </summary>
        void btnMax_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            else
            {
                WindowState = WindowState.Maximized;
            }
            e.Handled = true;
        }
        void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
            e.Handled = true;
        }
        #endregion


        #region Maximize without overlapping the task bar bug fix

        /// <summary>
        /// Native calls used to find the window's monitor and read its monitor and work-area
        /// rectangles.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [System.Runtime.InteropServices.DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// Two ints in the same order as the native POINT.
        /// </summary>
        public struct POINT
        {
            public int x, y;
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Four ints in left, top, right, bottom order, matching the native RECT layout.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
            public static readonly RECT Empty = new RECT();
            public int Width {
                get { return Math.Abs(this.right - this.left); }
            }

            public int Height {
                get { return this.bottom - this.top; }
            }
            public RECT(int left, int top, int right, int bottom) {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            public RECT(RECT rcSrc) {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            /// <summary>
            /// True for zero or negative width or height; for example, left 10 and right 10 is
            /// empty.
            /// </summary>
            public bool IsEmpty {
                get {
                    return left >= right || top >= bottom;
                }
            }
            public override string ToString() {
                if (this == Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            /// <summary>
            /// Equality compares all four fields.
            /// </summary>
            public override bool Equals(object obj) {
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }

            public override int GetHashCode() {
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }

            public static bool operator == (RECT rect1, RECT rect2) {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            public static bool operator != (RECT rect1, RECT rect2) {
                return !(rect1 == rect2);
            }


        }


        /// <summary>
        /// A class, so the native call receives a pointer to it and fills rcMonitor and rcWork.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>
            /// The native call needs the structure size here before the call: 4 + 16 + 16 + 4 = 40
            /// bytes.
            /// </summary>
            public int cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor = new RECT();
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
        }


        /// <summary>
        /// Five POINTs in the native order, read from the message's lParam and written back after
        /// changes.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };



        /// <summary>
        /// Copies the structure out of lParam, adjusts it and copies it back so Windows sees the
        /// new limits. ptMaxPosition is relative to the monitor's origin. For example, a 1920x1080
        /// monitor with a 40-pixel taskbar at the bottom gives a work area of 0,0 to 1920,1040, so
        /// position 0,0 and size 1920x1040. A 60-pixel taskbar on the left gives position 60,0 and
        /// size 1860x1080.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {

            MINMAXINFO mmi = (MINMAXINFO)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            // Picks the monitor nearest the window, so a window partly off-screen still gets a
            // real monitor's work area.
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // With no monitor, the structure is written back unchanged.
            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }

            System.Runtime.InteropServices.Marshal.StructureToPtr(mmi, lParam, true);
        }


        /// <summary>
        /// Handles only 0x0024 (WM_GETMINMAXINFO) and marks it handled so WPF's default processing
        /// skips it. Every other message stays unhandled, so WPF processes it normally.
        /// </summary>
        private static IntPtr WindowProc(
              IntPtr hwnd,
              int msg,
              IntPtr wParam,
              IntPtr lParam,
              ref bool handled)
        {
            switch (msg)
            {

                case 0x0024:
                    //WM_GETMINMAXINFO
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }
            return (IntPtr)0;
        }

        /// <summary>
        /// The native handle exists only from SourceInitialized on, so the hook cannot be added in
        /// the constructor.
        /// </summary>
        void this_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = (new System.Windows.Interop.WindowInteropHelper(this)).Handle;

            System.Windows.Interop.HwndSource.FromHwnd(handle).AddHook(
                new System.Windows.Interop.HwndSourceHook(WindowProc));
        }
        #endregion
    }
}
