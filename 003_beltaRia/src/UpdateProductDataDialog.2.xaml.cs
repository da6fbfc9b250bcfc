using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Net.Sockets;
using System.Net.Mail;
using System.Threading;


using garneRix.DataModel;
using garneRix.Logging;
using aeroLang;
using aeroManager;

namespace beltaRia
{
  /// <summary>
  /// Interaktionslogik für UpdateProductDataDialog.xaml
  /// </summary>
  public partial class UpdateProductDataDialog : Window
  {
    private Thread workerThread;

    private bool m_bBreakWorkThread = false;
    
    private bool m_bUpdateEnabled = false;

    private MWorkThreadManager m_workThreadManager = null;
    public bool IsBreakWorkThread
    {
      get { return m_bBreakWorkThread; }
      set { m_bBreakWorkThread = value;}
    }

    /// <summary>
    /// Captured from App.ShopModel at construction. The worker thread uses this copy, while Init
    /// reads ShopModel, which comes from DataContext.
    /// </summary>
    private garneRix.DataModel.ShopModel m_tmpShopModel;

    public garneRix.DataModel.ShopModel ShopModel
    {
      // Null when no DataContext is set. A DataContext of another type throws
      // InvalidCastException.
      get { return (garneRix.DataModel.ShopModel)DataContext; }
    }

    #region contructor

    public UpdateProductDataDialog()
    {
      m_tmpShopModel = App.ShopModel;

      InitializeComponent();

      this.Loaded += new RoutedEventHandler(this_Loaded);
      this.Unloaded += new RoutedEventHandler(this_Unloaded);      
    }

    #endregion

    /// <summary>
    /// Runs once on Loaded. Each failing check overwrites strErrorMessage, so a missing product
    /// path hides the activation key message.
    /// </summary>
    private void Init()
    {
      bool bActivationKey = false;
      bool bProductData = false;
      bool bEmailOK = false;

      string strErrorMessage = "";

        if (ShopModel != null)
        {
            if (ShopModel.SelectedElement != null)
            {
                ShopProduct currentShopProduct = (ShopProduct)ShopModel.SelectedElement;
                if (currentShopProduct != null)
                {
                    if (currentShopProduct.IsActivationKeyEnabled)
                    {
                        bActivationKey = true;
                    }
                    else
                    {
                        strErrorMessage = MultiLanguageProvider.Instance.GetValue("MP", "id_update_new_data_fail_bad_actkey");
                    }

                    // Only the empty string counts as missing; a null path passes.
                    if (currentShopProduct.ProductPath != "")
                    {
                        bProductData = true;
                    }
                    else
                    {
                        strErrorMessage = MultiLanguageProvider.Instance.GetValue("MP", "id_wrong_conf_data");
                        strErrorMessage = strErrorMessage + " " + MultiLanguageProvider.Instance.GetValue("MP", "id_required_reinstall");
                    }
                }
            }

            // Stays false when nothing is selected, and then an empty message is shown in red.
            m_bUpdateEnabled = (bActivationKey && bProductData) ? true : false;

            // E-Mail Adresse Prüfen
            if (m_bUpdateEnabled)
            {
                // With no user, bEmailOK stays false, so the update does not start and the message
                // stays empty.
                ShopUser currentShopUser = ShopModel.User;
                if (currentShopUser != null)
                {
                    // Only the empty string counts as missing; a null address counts as present.
                    if (currentShopUser.UserMail == "")
                    {
                        // E-Mail-Adresse ist nicht vorhanden
                        strErrorMessage = MultiLanguageProvider.Instance.GetValue("MP", "id_put_download_shop_email");

                        // Edit-Feld und Neu-Bestätigen Button aktivieren
                        txtBoxEMail.IsEnabled = true;
                        // Showing the button is not enough. It stays disabled until
                        // txtBoxMail_TextChanged sees text.
                        btnProdUpdateData.Visibility = Visibility.Visible;

                        bEmailOK = false;
                    }
                    else
                    {
                        bEmailOK = true;
                    }
                }
            }

            // Falls die Aktualiserung nicht verfügbar ist, Text im Dialog ausgeben
            if (!m_bUpdateEnabled || !bEmailOK)
            {
                UpdateTxtMessage(strErrorMessage, true);
            }
        }

        // Falls alles passt, die automatische Aktualisirung starten
        if (m_bUpdateEnabled)
        {
            if (bEmailOK)
            {
                // Automatisch mit der Aktualisierung starten
                StartUpdateData();
            }
        }
    }

    /// <summary>
    /// Also fires for changes made through the binding, so the button follows User.UserMail as well
    /// as typing.
    /// </summary>
    private void txtBoxMail_TextChanged(object sender, RoutedEventArgs e)
    {
      // Falls in der Textbox ein Text vorhanden ist, den Button freischalten

      if (txtBoxEMail.Text != "")
      {
        btnProdUpdateData.IsEnabled = true;
      }
      else
      {
        btnProdUpdateData.IsEnabled = false;
      }

    }

    private void this_Loaded(object sender, RoutedEventArgs e)
    {
      // Event hinzufügen
      grMain.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
      headerBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

      Init();
      
      if (e != null)
      {
        e.Handled = true;
      }
    }

    private void this_Unloaded(object sender, RoutedEventArgs e)
    {
      // Event entfernen      
      grMain.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
      headerBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);

      if (e != null)
      {
        e.Handled = true;
      }
    }

    private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      DragMove();
    }

    /// <summary>
    /// Runs on the UI thread. The message and BeginWorkThread's changes are queued with BeginInvoke
    /// and only run after this method returns, so the sleeps block the window without showing them
    /// first.
    /// </summary>
    public void StartUpdateData()
    {
      string strErrorMessage = "";

      // Hinweis ausgeben das ein Prüfvorgang stattfindet
      strErrorMessage = MultiLanguageProvider.Instance.GetValue("MP", "id_wait_for_finished_activate_update");
      UpdateTxtMessage(strErrorMessage, false);

      System.Threading.Thread.Sleep(500);

      // Die anderen Buttons sperren- und die Meldung setzen
      BeginWorkThread();

      // Ermittelung der Produktdaten einleiten
      this.workerThread = new Thread(new ThreadStart(UpdateNewData));
      this.workerThread.Start();
      // Spins until the worker is running or already done. Join(0) ends the loop when
      // UpdateNewData returned before IsAlive was seen true.
      do
      {
      } while (!this.workerThread.IsAlive && !this.workerThread.Join(0));

      System.Threading.Thread.Sleep(10);
    }

    /// <summary>
    /// Runs on workerThread and builds a new manager per run. Without a shop model nothing runs and
    /// no finish message is posted.
    /// </summary>
    public void UpdateNewData()
    {
      if (m_tmpShopModel != null)
      {
        m_workThreadManager = new MWorkThreadManager();
        m_workThreadManager.Reset();
        // Registered before Go. The callback's return value carries the cancel flag back.
        m_workThreadManager.AddBreakThreadMessage(new DBreakThreadMessage(this.BreakUpdateNewDataThreadMessage));
        m_workThreadManager.SetThreadFunc(new ThreadStart(m_tmpShopModel.UpdateSelectedProductNewData));
        m_workThreadManager.Go();
      }
    }

    private void btnBreakWorkThread()
    {
      this.IsBreakWorkThread = true;
    }

    #region WorkThread Functions

    /// <summary>
    /// Callable from any thread, since text and colour are set on the dispatcher. Red for errors,
    /// green otherwise.
    /// </summary>
    public void UpdateTxtMessage(string state, bool error)
    {
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(() =>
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

        this.txtActitateMsg.Foreground = brush;
        this.txtActitateMsg.Text = state;
        System.Threading.Thread.Sleep(10);
      }
      ));
    }

    /// <summary>
    /// The flag is read once so the posted UpdateFinished and the return value agree. A call with
    /// neither cancel nor finish posts nothing.
    /// </summary>
    public bool BreakUpdateNewDataThreadMessage(bool in_bThreadFinished)
    {
      bool bUpdateBreak = this.IsBreakWorkThread;

      if (bUpdateBreak || in_bThreadFinished)
      {
        this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Invoker(() =>
        {
          UpdateFinished(bUpdateBreak);
        }
        ));
      }

      return bUpdateBreak;      
    }

    /// <summary>
    /// Runs on the UI thread via the dispatcher. Cancel wins over a finished run, so both together
    /// report an abort.
    /// </summary>
    public bool UpdateFinished(bool in_bUpdateBreak)
    {
      bool bUpdateBreak = in_bUpdateBreak;

      string strErrorMessage = "";

      // Falls der Abbruch-Button geklickt wurde...
      if (bUpdateBreak)
      {
        EndWorkThread();
        strErrorMessage = "id_process_abortet";
      }
      else
      {
        EndUpdateWorkThreadOK();
        strErrorMessage = "id_update_new_data_succes";

        // Aus Abbruch wird Ok - Button
        btnCancel.Content = MultiLanguageProvider.Instance.GetValue("MP", "id_ok");
      }

      strErrorMessage = MultiLanguageProvider.Instance.GetValue("MP", strErrorMessage);

      // Abschluss-Mitteilung setzen
      UpdateTxtMessage(strErrorMessage, bUpdateBreak);

      return bUpdateBreak;
    }

    #endregion

    /// <summary>
    /// The cancel reset is queued, so it happens after StartUpdateData returns and after the worker
    /// has been started.
    /// </summary>
    private void BeginWorkThread()
    {
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(() =>
      {
        IsBreakWorkThread = false;
        
        btnProdUpdateData.IsEnabled = false;

        ShowRoundProgressCtrl(true);
      }
      ));
    }

    /// <summary>
    /// After a cancel the update button is re-enabled for another try; after success it stays
    /// disabled.
    /// </summary>
    private void EndWorkThread()
    {
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(() =>
      {
        // Sperre wieder aufheben
        btnProdUpdateData.IsEnabled = true;

        ShowRoundProgressCtrl(false);
      }
      ));
    }

    private void EndUpdateWorkThreadOK()
    {
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(() =>
      {
        // Sperre bleibt
        btnProdUpdateData.IsEnabled = false;

        ShowRoundProgressCtrl(false);
      }
      ));
    }

    /// <summary>
    /// Hidden keeps the row's space, so the SizeToContent window does not resize.
    /// </summary>
    private void ShowRoundProgressCtrl(bool in_bShow)
    {
      if (in_bShow)
      {
        lableProgressCircle.Visibility = Visibility.Visible;
      }
      else
      {
        lableProgressCircle.Visibility = Visibility.Hidden;
      }
    }

    #region Button Events

    /// <summary>
    /// Closes with DialogResult true for both cancel and OK. The worker is not joined, and the flag
    /// only takes effect when BreakUpdateNewDataThreadMessage is next called.
    /// </summary>
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      this.IsBreakWorkThread = true;
      System.Threading.Thread.Sleep(10);
            
      DialogResult = true;
    }

    /// <summary>
    /// Only m_bUpdateEnabled is rechecked, not the e-mail. A typed address is already in
    /// User.UserMail through the binding.
    /// </summary>
    private void btnProdUpdateData_Click(object sender, RoutedEventArgs e)
    {
      if (m_bUpdateEnabled)
      {
        StartUpdateData();
      }
    }

    #endregion
  }
}
