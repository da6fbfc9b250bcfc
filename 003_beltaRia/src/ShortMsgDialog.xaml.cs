/*
 * Shows a small window whose message color and header depend on its type, then closes it after
 * ShowTime milliseconds. Callers set MessageTxt, MsgType, ShowTime and WidthAdd before the window
 * loads; this_Loaded applies them and starts a thread that sleeps and then, on the UI thread, sets
 * DialogResult unless a button has already closed the dialog. Routed-event arguments that carry a
 * data object and the template chosen for it are declared alongside.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using aeroLang;
using obdeMex;
using System.Windows.Threading;

namespace beltaRia
{
    public partial class ShortMsgDialog : Window
    {
        /// <summary>
        /// Read by CloseDlgwT on its worker thread after loading, so it must be set before the
        /// window is shown.
        /// </summary>
        int m_showTime = 1500;
        int m_widthAdd = 0;

        public int ShowTime
        {
            get { return m_showTime; }
            set { m_showTime = value; }
        }

        public int WidthAdd
        {
            get { return m_widthAdd; }
            set { m_widthAdd = value; }
        }

        string m_strMessage = "";
        public string MessageTxt
        {
            get { return m_strMessage; }
            set { m_strMessage = value; }
        }

        EMessageType m_msgType = EMessageType.INFO;
        public EMessageType MsgType
        {
            get { return m_msgType; }
            set { m_msgType = value; }
        }

        public ShortMsgDialog()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(this_Loaded);
            this.Unloaded += new RoutedEventHandler(this_Unloaded);
        }

        /// <summary>
        /// Runs on its own thread so the sleep does not block the UI; the close is queued onto the
        /// dialog's dispatcher because a WPF window's properties may only be set on its own thread.
        /// </summary>
        public void CloseDlgwT()
        {
            Thread.Sleep(m_showTime);

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(()=>{
                        // Skips the assignment when the dialog has already closed, by its button
                        // (true) or the system close (false).
                        if (DialogResult == null)
                        {
                            DialogResult = true;
                        }
                }));
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // WidthAdd widens the window and both borders by the same amount; 100 adds 100 to
            // each.
            this.Width += WidthAdd;
            borderWnd.Width += WidthAdd;
            MainBorder.Width += WidthAdd;
            MainBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            if (e != null)
                e.Handled = true;
            txtMessage.Text = MessageTxt;
            // ERROR colors the text dark red and swaps in the localized error header; WARNING only
            // colors it dark orange; INFO keeps the defaults.
            if (MsgType == EMessageType.ERROR)
            {
                SolidColorBrush lCol = new SolidColorBrush(Colors.DarkRed);
                HeaderText.Text = MultiLanguageProvider.Instance.GetValue("MP","id_error");
                txtMessage.Foreground = lCol;
            }
            else if (MsgType == EMessageType.WARNING)
            {
                SolidColorBrush lCol = new SolidColorBrush(Colors.DarkOrange); 
                txtMessage.Foreground = lCol;
            }
            // The timer starts only once the window has loaded, so ShowTime counts from when it
            // appears.
            Thread closeThread = new Thread(CloseDlgwT);
            closeThread.Start();
        }
        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate for the same method and instance equals the one added in this_Loaded,
            // so this removal detaches it.
            MainBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
            if (e != null)
                e.Handled = true;
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    public class TemplateRequestedEventArgs : RoutedEventArgs
    {
        private readonly object dataObject;
        private DataTemplate templateToUse;

        public TemplateRequestedEventArgs(RoutedEvent routedEvent, UIElement templatedElement, object dataObject)
            : base(routedEvent, templatedElement)
        {
            this.dataObject = dataObject;
        }

        public object DataObject
        {
            get
            {
                return this.dataObject;
            }
        }

        public DataTemplate TemplateToUse
        {
            get
            {
                return this.templateToUse;
            }
            set
            {
                this.templateToUse = value;
            }
        }

        public UIElement TemplatedElement
        {
            get
            {
                // Returns the element passed to the constructor, which the base class also stores
                // as OriginalSource; null when that source is not a UIElement.
                return this.OriginalSource as UIElement;
            }
        }
    }
}
