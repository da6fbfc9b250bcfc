/*
 * Starts the WPF application by hand: Main sets process-wide COM security, builds the App, merges
 * the style dictionaries and runs it with SplashScreen.xaml as the startup page. The constructor
 * attaches two server-certificate callbacks to ServicePointManager, initialises the language
 * provider and hooks a message box for unhandled UI exceptions. ApplicationInitialize receives the
 * splash screen, hands ShopModel.Init to an MWorkThreadManager, routes its progress and abort
 * messages to the splash screen, then creates and shows MainWindow through the Dispatcher. A
 * single ShopModel, created on first access, is shared through App.ShopModel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Threading;

using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;

using aeroLang;
using garneRix.DataModel;
using aeroManager;


namespace beltaRia
{
    /// <summary>
    /// App has no XAML counterpart, so InitializeComponent is written out here and must run before
    /// Run so the resources and StartupUri are in place.
    /// </summary>
    public class App
        : Application
    {
        /// <summary>
        /// Guard so the resource dictionaries are merged only once, even if InitializeComponent is
        /// called again.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// COM accepts this call only once per process and only before interfaces are marshalled,
        /// which is why Main makes it before anything else is created.
        /// </summary>
        [System.Runtime.InteropServices.DllImport ("ole32.dll")]
        public static extern int CoInitializeSecurity(
                 IntPtr pVoid, //Pointer to 
                         //security descriptor 
          int cAuthSvc, //Count of entries 
                         //in asAuthSvc
          IntPtr asAuthSvc, //Array of names to 
                         //register
          IntPtr pReserved1, //Reserved; 
                             //must be null
          int level,   //Impersonation 
                       //level on proxy
          int impers,  //Impersonation level 
                       //on server objects.
          IntPtr pAuthList,  //List of 
                            //authentication 
                            //services.
          int dwCapabilities, //Deprecated; 
                              //must be 0.
          IntPtr pReserved3  //Reserved; 
                            //must be null
        );

        /// <summary>
        /// WPF objects must be created on a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Passing -1 for the service count lets COM choose the authentication services, 0 is
            // the default authentication level and 3 is the impersonate level for server objects.
            int hres = CoInitializeSecurity(IntPtr.Zero, //Pointer to 
                         //security descriptor 
              -1, //Count of entries 
                         //in asAuthSvc
              IntPtr.Zero, //Array of names to 
                         //register
              IntPtr.Zero, //Reserved; 
                             //must be null
              0,   //Impersonation 
                       //level on proxy
              3,  //Impersonation level 
                       //on server objects.
              IntPtr.Zero, //List of 
                            //authentication 
                            //services.
              0, //Deprecated; 
                              //must be 0.
              IntPtr.Zero//Reserved; 
                            //must be null
            );

            App app = new App();
            // InitializeComponent must come first: it sets StartupUri and the merged styles that
            // the splash screen opened by Run depends on.
            app.InitializeComponent();
            app.Run();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/Backgrounds.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/TreeResources.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/ButtonDictionary.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/TabControlDictionary.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/ComboBoxDictionary.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/TextDictionary.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/TextBoxDictionary.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/ProgressBarDictionary.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/MenuDictionary.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/Resources/RadioButtonDictionary.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resourceDictionary); 

           
            this.StartupUri = new Uri("SplashScreen.xaml", UriKind.Relative);
        }

        /// <summary>
        /// Backing field for the shared model; it stays null until the ShopModel getter first runs.
        /// </summary>
        private static ShopModel m_shopModel = null;
        /// <summary>
        /// The controls in these files read the model through this property, so they all work on
        /// the same instance.
        /// </summary>
        public static ShopModel ShopModel
        {
            get
            {
                if (m_shopModel == null)
                {
                    m_shopModel = new ShopModel();
                }
                return m_shopModel;
            }
        }
        
        /// <summary>
        /// Typed access to the running application; it yields null if Application.Current is not an
        /// App.
        /// </summary>
        public static App Current
        {
            get
            {
                return Application.Current as App;
            }
        }

        /// <summary>
        /// Set to the MainWindow just before it is shown in applicationInitialize; it is null until
        /// then.
        /// </summary>
        public static System.Windows.Window m_mainWindow = null;

        /// <summary>
        /// Signature of the startup routine, which takes the splash screen so that progress and
        /// abort messages can be routed to it.
        /// </summary>
        internal delegate void ApplicationInitializeDelegate(SplashScreen splashScreen);

        /// <summary>
        /// Assigned in the constructor to applicationInitialize; callers invoke it with the active
        /// SplashScreen.
        /// </summary>
        internal ApplicationInitializeDelegate ApplicationInitialize;

        /// <summary>
        /// Converts the string to ASCII bytes, where non-ASCII characters become '?', and writes
        /// them through the byte overload.
        /// </summary>
        public static void WriteByteArrayFile(string in_string)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] test1 = encoding.GetBytes(in_string);

            WriteByteArrayFile(test1);
        }

        /// <summary>
        /// Overwrites bytes.txt in the current working directory with one line in C# array syntax,
        /// writing each byte as a decimal value followed by a comma, the last one included. For
        /// example, the bytes {1,2} give "byte[] bb0 = { 1,2, };".
        /// </summary>
        public static void WriteByteArrayFile(byte[] in_bytes)
        {
            StreamWriter sw = new StreamWriter(Directory.GetCurrentDirectory() + "\\bytes.txt");

            string text = "byte[] bb0 = { ";

            for (int i = 0; i < in_bytes.Length; i++)
            {
                text += ((int)in_bytes[i]).ToString() + ",";
            }

            text += " };";

            sw.WriteLine(text);
            sw.Close();
        }

        /// <summary>
        /// Certificate callback that accepts the connection only when the framework reports no
        /// policy errors and both the O and the CN field of the subject contain the name held in
        /// test1.
        /// </summary>
        public static bool ValidateServerCertificate1(
           object sender,
           X509Certificate certificate,
           X509Chain chain,
           SslPolicyErrors sslPolicyErrors)
        {
            
            bool result = false;

            byte[] cert = { 48,130,4,60,48,130,3,36,160,3,2,1,2,2,16,105,238,45,78,192,64,99,20,98,13,64,7,161,190,193,159,48,13,6,9,42,134,72,134,247,13,1,1,5,5
                            ,0,48,94,49,11,48,9,6,3,85,4,6,19,2,85,83,49,21,48,19,6,3,85,4,10,19,12,84,104,97,119,116,101,44,32,73,110,99,46,49,29,48,27,6,3,85,4,11
                            ,19,20,68,111,109,97,105,110,32,86,97,108,105,100,97,116,101,100,32,83,83,76,49,25,48,23,6,3,85,4,3,19,16,84,104,97,119,116,101,32,68,86,32,83,83,76
                            ,32,67,65,48,30,23,13,49,49,48,56,51,48,48,48,48,48,48,48,90,23,13,49,51,48,56,50,57,50,51,
                            53,57,53,57,90,48,129,178,49,25,48,23,6,3,85,4,10,12,16,119,119,119,46,97,101,114,111,115,111,102,116,50,46,100,101,49,59,48,57,6,3,85,4,11,12,50,71,111,
                            32,116,111,32,104,116,116,112,115,58,47,47,119,119,119,46,116,104,97,119,116,101,46,99,111,109,47,114,101,112,111,115,105,116,111,114,121,47,105,110,100,101,
                            120,46,104,116,109,108,49,34,48,32,6,3,85,4,11,12,25,84,104,97,119,116,101,32,83,83,76,49,50,51,32,99,101,114,116,105,102,105,99,97,116,101,49,25,48,
                            23,6,3,85,4,11,12,16,68,111,109,97,105,110,32,86,97,108,105,100,97,116,101,100,49,25,48,23,6,3,85,4,3,12,16,119,119,119,46,97,101,114,111,115,
                            111,102,116,50,46,100,101,48,130,1,34,48,13,6,9,42,134,72,134,247,13,1,1,1,5,0,3,130,1,15,0,48,130,1,10,2,130,1,1,0,162,145,214,251,
                            208,144,17,51,91,225,204,205,41,240,112,41,200,106,72,55,14,27,14,164,98,226,69,71,188,74,157,181,65,27,36,220,150,17,65,98,164,61,
                            121,192,113,132,129,36,167,187,55,113,255,193,213,135,60,82,13,237,72,235,222,86,4,74,67,183,210,140,108,180,69,108,159,34,35,60,60,
                            6,94,26,33,118,38,115,104,77,168,98,10,89,112,104,233,44,138,241,19,114,38,173,76,214,26,128,225,107,103,43,55,160,226,151,121,138,
                            105,18,237,56,230,135,253,133,96,136,115,211,3,198,7,112,248,72,203,210,121,64,82,25,220,35,246,144,153,167,71,0,249,184,133,179,40,
                            78,217,212,102,114,67,172,249,245,56,36,143,113,106,63,4,119,234,139,198,143,101,230,155,131,39,231,15,42,97,196,28,213,47,180,
                            251,134,56,54,90,162,75,60,246,18,121,141,238,127,226,180,47,145,38,85,219,52,61,155,81,62,166,59,231,9,59,7,175,83,54,25,207,
                            136,167,49,5,117,123,4,28,78,78,24,155,138,65,229,14,224,157,44,187,16,123,211,19,44,222,105,94,176,149,11,2,3,1,0,1,163,
                            129,160,48,129,157,48,12,6,3,85,29,19,1,1,255,4,2,48,0,48,58,6,3,85,29,31,4,51,48,49,48,47,160,45,160,43,134,
                            41,104,116,116,112,58,47,47,115,118,114,45,100,118,45,99,114,108,46,116,104,97,119,116,101,46,99,111,109,47,84,104,97,119,
                            116,101,68,86,46,99,114,108,48,29,6,3,85,29,37,4,22,48,20,6,8,43,6,1,5,5,7,3,1,6,8,43,6,1,5,5,7,3,2,48,50,
                            6,8,43,6,1,5,5,7,1,1,4,38,48,36,48,34,6,8,43,6,1,5,5,7,48,1,134,22,104,116,116,112,
                            58,47,47,111,99,115,112,46,116,104,97,119,116,101,46,99,111,109,48,13,6,9,42,134,72,134,247,13,1,1,5,5,0,3,130,1,1,0,81,200,103,239,
                            8,167,226,76,61,30,70,228,71,215,25,132,175,57,105,247,33,229,127,246,56,187,69,248,56,29,78,220,106,171,251,159,119,200,218,233,246,25,
                            244,73,247,94,23,85,195,25,20,68,52,233,31,172,221,146,222,60,76,207,221,248,252,27,191,239,208,182,75,27,60,71,62,250,134,183,239,
                            152,48,68,92,242,180,0,220,19,146,198,117,182,186,88,80,61,103,74,182,201,191,40,244,33,224,136,244,176,207,163,38,93,107,78,83,55,
                            31,96,107,198,189,147,41,150,219,50,236,119,1,77,27,91,99,32,44,103,63,217,172,174,98,27,27,74,214,145,247,181,38,102,156,31,
                            217,93,25,26,186,103,10,55,242,222,136,210,76,115,247,187,31,188,218,146,236,238,123,5,20,194,136,21,249,141,134,213,239,78,20,117,
                            248,219,82,151,215,163,246,66,235,188,199,169,49,106,174,116,220,236,19,127,108,152,155,218,25,77,36,154,39,67,215,101,136,9,32,119,
                            144,236,54,208,224,118,238,180,237,253,215,17,204,0,137,61,32,40,103,140,254,52,178,137,94,109,219,181,175,67,129,252};

            // GetName returns the subject as comma-separated key=value pairs, which
            // GetCertificateDomainName then splits.
            string strCert = certificate.GetName();

            ASCIIEncoding encoding = new ASCIIEncoding();
            // The expected name is kept as ASCII codes and decoded with the same encoding for both
            // the lookup and the comparison.
            byte[] test1 = { 97, 101, 114, 111, 115, 111, 102, 116 };  
           
            // strCert is both the input and the ref output. It is replaced by the expected name
            // only when O and CN both contain that name; otherwise it keeps the full subject and
            // the comparison below fails.
            GetCertificateDomainName(strCert, encoding.GetString(test1), ref strCert);

            // Both checks must pass: any chain or name error reported by the framework rejects the
            // certificate, and so does a subject that does not carry the expected name.
            if ((sslPolicyErrors == SslPolicyErrors.None) && (strCert == encoding.GetString(test1)))
            {
                result = true;
            }

            X509Certificate tmpCert = new X509Certificate();
            tmpCert.Import(cert);

            return result;
        }

        public static bool GetCertificateDomainName(string in_strZertString, string in_strDomainName, ref string out_strDomainName)
        {
            string target = in_strZertString.Trim();
            int oPos = -1;
            int cnPos = -1;
            // A value that contains a comma, or an entry with a second '=', is split into pieces
            // that fail the two-part check below and are ignored.
            foreach (string el in target.Split(new char[] { ',' }))
            {
                string theEl = el.Trim();
                string[] tmp =  theEl.Split(new char[] { '=' });
                if (tmp.Length == 2)
                {
                    // Keys are matched case-sensitively, and only the values are lowercased, so
                    // in_strDomainName has to be lowercase itself to be found.
                    string key = tmp[0];

                    if (key == "O")
                    {
                        string oValue = tmp[1].ToLower();
                        // oPos stays -1 after an O entry that does not match, so later O entries
                        // are still searched until one contains the name; the CN branch works the
                        // same way.
                        if (oPos == -1)
                            oPos = oValue.IndexOf(in_strDomainName);
                    }
                    else if (key == "CN")
                    {
                        string cnValue = tmp[1].ToLower();
                        if (cnPos == -1)
                            cnPos = cnValue.IndexOf(in_strDomainName);
                    }
                }
            }

            // A match in O alone or in CN alone does not count; both are required.
            if((oPos > -1)&&(cnPos > -1))
                out_strDomainName = in_strDomainName;

            return false;
        }

        /// <summary>
        /// Makes the same accept decision as ValidateServerCertificate1, by the same subject check
        /// and policy-error test.
        /// </summary>
        public static bool ValidateServerCertificate(
           object sender,
           X509Certificate certificate,
           X509Chain chain,
           SslPolicyErrors sslPolicyErrors)
        {
            bool result = false;
            
            string strCert = certificate.GetName();

            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] test1 = { 97, 101, 114, 111, 115, 111, 102, 116 };  

            GetCertificateDomainName(strCert, encoding.GetString(test1), ref strCert);

            if ((sslPolicyErrors == SslPolicyErrors.None) && (strCert == encoding.GetString(test1)))
            {
                result = true;
            }
            return result;
        }

        private void AddValidateServerCertificate()
        {
            // ServerCertificateValidationCallback applies to HTTPS requests made through
            // ServicePointManager anywhere in the process; += keeps any handler added earlier.
            ServicePointManager.ServerCertificateValidationCallback +=
                ValidateServerCertificate;
        }

        private void AddValidateServerCertificate1()
        {
            ServicePointManager.ServerCertificateValidationCallback +=
                ValidateServerCertificate1;
        }

        ///<summary>
        ///Con- / Destruktoren
        ///</summary>
        public App()
        {
            // Both certificate handlers are attached in the constructor, the first one here and
            // the second after the remaining setup.
            AddValidateServerCertificate1();
        
            // This runs in the constructor, so it is done before Run opens the splash screen.
            MultiLanguageProvider.Instance.Initialize(new MInitLanguage());

            ApplicationInitialize = new ApplicationInitializeDelegate(applicationInitialize);

            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);

            AddValidateServerCertificate();
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The handler only shows the message and does not set e.Handled, so WPF still treats
            // the exception as unhandled once the box is closed.
            MessageBox.Show(e.Exception.Message, "Error in App_DispatcherUnhandledException");
        }

        /// <summary>
        /// initialisiert die Applikation
        /// </summary>
        private void applicationInitialize(SplashScreen splashScreen)
        {
            // The model's request messages go to the manager, update and abort messages go to the
            // splash screen, and ShopModel.Init is the work function that Go starts.
            MWorkThreadManager man = new MWorkThreadManager();
            // This subscription is removed again in the dispatcher callback below, once the main
            // window is about to be built.
            ShopModel.RequestMessage += man.GetRequestMessage();
            man.AddUpdateMessage(splashScreen.UpdateMessage);
            man.AddBreakThreadMessage(splashScreen.BreakThreadMessage);
            man.SetThreadFunc(ShopModel.Init);
            man.Go();                       

            ShopModel.WriteLogString("InitThread beendet", "***");
            ShopModel.WriteLogString("--------------------------", "");

            // hier nochmal mit Dispatcher in UI aufrufen
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Invoker
                (
                delegate()
                {
                    // GetRequestMessage is called again for the removal, which unsubscribes only
                    // if it returns a delegate equal to the one added.
                    ShopModel.RequestMessage -= man.GetRequestMessage();

                    ShopModel.WriteLogString("new MainWindow():", "***");
                    ShopModel.WriteLogString("--------------------------", "");

                    // The window is created inside BeginInvoke so that it is built on the UI
                    // thread, which WPF requires for window objects.
                    MainWindow mainWindow = new MainWindow();

                    ShopModel.WriteLogString("mainWindow.Show()", "***");
                    ShopModel.WriteLogString("--------------------------", "");

                    // The window is stored before Show, so code that runs during Show can already
                    // reach it through App.m_mainWindow.
                    App.m_mainWindow = mainWindow;

                    mainWindow.Show();

                    ShopModel.WriteLogString("End Dispatcher", "***");
                    ShopModel.WriteLogString("--------------------------", "");
                }
                )
            );
            
        }// end applicationInitialize       

    }// end class
}
