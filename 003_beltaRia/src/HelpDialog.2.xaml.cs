using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using aeroLang;
using garneRix.DataModel;
using System.Windows.Forms;
using System.Security.Permissions;
using System.IO;
using NSHDocVw;

namespace beltaRia
{
    /// <summary>
    /// Interaction logic for HelpDialog.xaml
    /// </summary>
    public partial class HelpDialog : Window, IEventListener
    {
        private Uri m_urlHome;

        private string m_strUriDe = System.IO.Directory.GetCurrentDirectory() + @"\aeroCom\res\htdocs\index_de.html";
        private string m_strUriEn = System.IO.Directory.GetCurrentDirectory() + @"\aeroCom\res\htdocs\index_en.html";
        private string m_strCultLanguage = "";

        public string CultLanguage
        {
            get { return m_strCultLanguage; }
            set { m_strCultLanguage = value; }
        }

        public virtual void InformCultureChanged()
        {
            try
            {
                bool bHome = this.LanguageChange();
                if (bHome)
                {
                    this.GoHome();
                }
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Unknown languages fall back to the English help page, as "en" does.
        /// </summary>
        private void UpdateLanguageURL()
        {
            switch (this.CultLanguage)
            {
                case "en":
                    this.UpdateURL("en");
                    break;
                case "de":
                    this.UpdateURL("de");
                    break;
                default:
                    this.UpdateURL("en");
                    break;
            }
        }

        private bool LanguageChange()
        {
            string strOldLanguage = this.CultLanguage;
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            if (strOldLanguage != this.CultLanguage)
            {
                this.UpdateLanguageURL();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any language other than "de" resolves to the English page, which duplicates the fallback
        /// in UpdateLanguageURL.
        /// </summary>
        private void UpdateURL(string in_strLanguage)
        {
            if (in_strLanguage == "en")
            {
                m_urlHome = new Uri(m_strUriEn);
            }
            else
            {
                if (in_strLanguage == "de")
                {
                    m_urlHome = new Uri(m_strUriDe);
                }
                else
                {
                    m_urlHome = new Uri(m_strUriEn);
                }
            }
        }

        private void StartGoHome()
        {
            this.CultLanguage = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
            this.UpdateLanguageURL();

            this.GoHome();
        }

        private void GoHome()
        {
            try
            {
                if (m_webBrowser.Url != m_urlHome)
                {
                    m_webBrowser.Navigate(m_urlHome);
                }
            }
            catch(UriFormatException)
            { }
        }

        /// <summary>
        /// StartGoHome runs in the constructor, so the help page starts loading before the window
        /// is shown.
        /// </summary>
        public HelpDialog()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);

            this.SourceInitialized += new EventHandler(this_SourceInitialized);

            this.DataContext = App.ShopModel;


            aeroLang.MultiLanguageProvider.Instance.AddListener(this);
            this.StartGoHome();
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // The title bar handler is attached on Loaded and removed with a new delegate on
            // Unloaded; removal still works because delegates with the same target and method
            // compare equal.
            this.titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            this.titleBar.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// DragMove lets the custom title bar move the window; it must run while the left button is
        /// held down.
        /// </summary>
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
            }
            else
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
            e.Handled = true;
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
            e.Handled = true;
        }



        #region PInvoke Declarations

        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        #endregion

        #region PInvoke Signatures

        [Serializable, StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {

            public int left;
            public int top;
            public int right;
            public int bottom;

            public static readonly RECT Empty = new RECT();

            /// <summary>
            /// Abs keeps the width positive for right-to-left layouts, where left may exceed right.
            /// </summary>
            public int Width
            {
                get { return Math.Abs(right - left); }  // Abs needed for BIDI OS
            }
            public int Height
            {
                get { return bottom - top; }
            }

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
            /// A rectangle with zero or negative width or height counts as empty.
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
                if (this == RECT.Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            public override bool Equals(object obj)
            {
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }


            /// <summary>Return the HashCode for this struct (not garanteed to be unique)</summary>
            public override int GetHashCode() { return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode(); }


            /// <summary> Determine if 2 RECT are equal (deep compare)</summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            /// <summary>Determine if 2 RECT are different(deep compare)</summary>
            public static bool operator !=(RECT rect1, RECT rect2) { return !(rect1 == rect2); }

        }


        /// <summary>
        /// A class rather than a struct, so it is passed by reference and GetMonitorInfo fills it
        /// in place; cbSize must hold the marshalled size before the call.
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

        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };

        #endregion 


        #region Hooking Code

        /// <summary>
        /// Fits the maximized window to the monitor's work area, so it does not cover the taskbar.
        /// Position is relative to the monitor origin, e.g. monitor at left 0 and work area at left
        /// 40 gives ptMaxPosition.x 40. Size is the work area, e.g. 1920x1040.
        /// </summary>
        private static void WmGetMinMaxInfo(System.IntPtr hwnd, System.IntPtr lParam)
        {

            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            System.IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // When no monitor is found the structure is written back unchanged.
            if (monitor != System.IntPtr.Zero)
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

            // Writes the adjusted values back into the buffer the system passed in, so the change
            // takes effect.
            Marshal.StructureToPtr(mmi, lParam, true);
        }


        private static System.IntPtr WindowProc(
              System.IntPtr hwnd,
              int msg,
              System.IntPtr wParam,
              System.IntPtr lParam,
              ref bool handled)
        {
            switch (msg)
            {
                // Only this message is handled; every other message is left for default processing
                // by setting no flag.
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
                default:
                    break;
            }
            return (System.IntPtr)0;
        }

        /// <summary>
        /// The hook is added in SourceInitialized because the window handle only exists from that
        /// point on.
        /// </summary>
        private void this_SourceInitialized(object sender, EventArgs e)
        {
            System.IntPtr mWindowHandle = (new System.Windows.Interop.WindowInteropHelper(this)).Handle;
            System.Windows.Interop.HwndSource.FromHwnd(mWindowHandle).AddHook(
                    new HwndSourceHook(WindowProc)); 
        }

        #endregion 
    }
}
