/*
 * Drives a borderless modal dialog that checks the product selected in the DataContext shop model
 * and then refreshes that product's data on a background thread. Init runs on Loaded and does one
 * of three things: starts the update at once, asks for a shop e-mail first, or shows a red reason.
 * StartUpdateData spawns a thread that hands the shop model's update method to a work thread
 * manager. The manager's callback reads the shared cancel flag and routes UpdateFinished through
 * the dispatcher, so status text, progress circle and buttons change asynchronously.
 */
namespace beltaRia
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Effects;
  using System.Threading;
  using System.Windows.Threading;
  using garneRix;
  using garneRix.DataModel;

  public partial class UpdateProductDataDialog : Window
  {
    /// <summary>
    ///  property for the access of our worker thread 
    /// </summary>
    private Thread workerThread;
    /// <summary>
    /// Shared between the UI thread, which sets it on cancel, and the callback, which reads it
    /// after each update step.
    /// </summary>
    private bool m_bBreakWorkThread = false;
    /// <summary>
    ///  property for the access of our break flag
    ///  used in mouse clicked  -  equal to the cancel button. 
    /// </summary>
    public bool IsBreakWorkThread
    {
      get { return m_bBreakWorkThread; }
      set { m_bBreakWorkThread = value; }
    }

    /// <summary>
    /// Set only by Init, and only when the selected product has an enabled activation key and a
    /// non-empty path; the update button click does nothing without it.
    /// </summary>
    bool m_bUpdateEnabled = false;

    #region Worker Threads
    /// <summary>
    ///  instance of the work thread manager
    /// </summary>
    aeroManager.MWorkThreadManager m_workThreadManager;
    #endregion

    /// <summary>
    /// The worker updates this model. Init instead validates the DataContext model, which the owner
    /// can set after this constructor runs.
    /// </summary>
    garneRix.DataModel.ShopModel m_tmpShopModel = null;

    public UpdateProductDataDialog()
    {
      // initially take the current shop model
      m_tmpShopModel = App.ShopModel;

      InitializeComponent();
      // Init is deferred to Loaded so that a DataContext set by the caller before showing the
      // dialog is already available.
      this.Loaded += new RoutedEventHandler(this_Loaded);
      this.Unloaded += new RoutedEventHandler(this_Unloaded);
    }

    /// <summary>
    /// Check the selected product and the user mail, then start the update
    /// </summary>
    private void Init()
    {
      bool bValid = false;
      bool bConsistent = false;
      bool bLoginOK = false;
      string strReason = "";

      if (ShopModel != null)
      {
        if (ShopModel.SelectedElement != null)
        {
          // A direct cast, so a selected element that is not a ShopProduct throws here rather than
          // yielding null.
          ShopProduct productData = (ShopProduct)ShopModel.SelectedElement;
          if (productData != null)
          {
            if (productData.IsActivationKeyEnabled == true)
            {
              bValid = true;
            }
            else
            {
              strReason = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_update_new_data_fail_bad_actkey"); ;
            }

            if (productData.ProductPath != "")
            {
              bConsistent = true;
            }
            else
            {
              // Both checks can fail. In that case this message replaces the activation-key
              // reason, so only the path reason is shown.
              strReason = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_wrong_conf_data");
              strReason += " " + aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_required_reinstall");
            }

          }
        }

        m_bUpdateEnabled = bValid && bConsistent;

        if (m_bUpdateEnabled == true)
        {
          ShopUser User = ShopModel.User;
          if (User != null)
          {
            // With no login mail the update waits for the user to type one and press the update
            // button, which is enabled by txtBoxMail_TextChanged.
            if (User.UserMail == "")
            {
              // no mail from login - ask the user for one
              strReason = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_put_download_shop_email");

              // enable the mail input and show the update button
              txtBoxEMail.IsEnabled = true;
              btnProdUpdateData.Visibility = System.Windows.Visibility.Visible;
              bLoginOK = false;
            }
            else
            {
              bLoginOK = true;
            }
          }
        }
        
        // If ShopModel.User is null, bLoginOK stays false and strReason is still empty, so an
        // empty red message is shown and no update starts.
        if ((m_bUpdateEnabled == false) || (bLoginOK == false))
        {
          UpdateTxtMessage(strReason, true);
        }
      }

      if (m_bUpdateEnabled == true)
      {
        if (bLoginOK == true)
        {
          StartUpdateData();
        }
      }
    }

    /// <summary>
    /// Validate if email entered is filled. 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void txtBoxMail_TextChanged(object sender, RoutedEventArgs e)
    {
      // Any non-empty text enables the button, so a single character is enough.
      if (txtBoxEMail.Text != "")
      {
        btnProdUpdateData.IsEnabled = true;
      }
      else
      {
        btnProdUpdateData.IsEnabled = false;
      }
    }

    #region Event Handler
    private void this_Loaded(object sender, RoutedEventArgs e)
    {
      // window can be moved with the mouse
      grMain.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
      // The header sits inside grMain, so both sources make the whole dialog draggable.
      headerBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

      Init();
      if (e != null)
      {
        e.Handled = true;
      }
    }

    private void this_Unloaded(object sender, RoutedEventArgs e)
    {
      // Removing a new delegate instance works because delegates compare equal by target and
      // method.
      grMain.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
      headerBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
      if (e != null)
      {
        e.Handled = true;
      }
    }

    /// <summary>
    ///  just to move the dialogue around...
    /// </summary>
    void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      DragMove();
    }

    #endregion Event Handler


    public void StartUpdateData()
    {
      string strState = "";
      {
        strState = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_wait_for_finished_activate_update");

        UpdateTxtMessage(strState, false);
      }

      // Blocks the UI thread for half a second. The message and BeginWorkThread are only queued,
      // so they take effect after this method returns to the dispatcher.
      System.Threading.Thread.Sleep(500);
      // to enable the update dialog background
      BeginWorkThread();
      // The cancel flag is reset inside BeginWorkThread's queued delegate, which can run after
      // this thread has already started.
      workerThread = new Thread(new ThreadStart(UpdateNewData));
      // start the thread.....
      workerThread.Start();
      // hold on till the thread is up and ready to run
      do { } while ((workerThread.ThreadState & ThreadState.Unstarted) != 0);
      // give the thread some time to finsh before continuing... 
      System.Threading.Thread.Sleep(10);
    }

    /// <summary>
    /// UpdateNewData is the async thread for updating the data of the selected product
    /// </summary>
    public void UpdateNewData()
    {
      // Runs on the worker thread. Go blocks here until the manager finishes, and
      // BreakUpdateNewDataThreadMessage is called along the way.
      if (m_tmpShopModel != null)
      {
        // create it and reset it for each update process
        m_workThreadManager = new aeroManager.MWorkThreadManager();
        m_workThreadManager.Reset();
        // generic function over generic message/
        m_workThreadManager.AddBreakThreadMessage(BreakUpdateNewDataThreadMessage);
        // blocking function of the manager per default
        m_workThreadManager.SetThreadFunc(m_tmpShopModel.UpdateSelectedProductNewData);
        // go means start thread and block until this is finished
        m_workThreadManager.Go();
      }
    }

    /// <summary>
    /// btnBreakWorkThread the general method to cancel our thread from external.
    /// </summary>
    private void btnBreakWorkThread()
    {
      // soft break  - break process after finishing task...   
      this.IsBreakWorkThread = true;
    }

    public void UpdateTxtMessage(string state, bool error)
    {
      // Queued rather than run directly, so any thread can call this. The ten-millisecond sleep
      // runs on the UI thread inside the delegate.
      this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Invoker)delegate ()
      {
        SolidColorBrush forgroundColor;

        if (error == true)
        {
          // Errors and user cancels show dark red; progress and success show dark green.
          forgroundColor = new SolidColorBrush(Colors.DarkRed);
        }
        else
        {
          forgroundColor = new SolidColorBrush(Colors.DarkGreen);
        }

        txtActitateMsg.Foreground = forgroundColor;
        // inplace with dispatcher 
        txtActitateMsg.Text = state;
        System.Threading.Thread.Sleep(10);
      });
    }


    /// <summary>
    /// here is the whereabouts for what we are doing after each update step....
    /// </summary>
    /// <param name="in_bThreadFinished"></param>
    /// <returns></returns>
    public bool BreakUpdateNewDataThreadMessage(bool in_bThreadFinished)
    {
      // The flag is read once, so the UI report and the returned cancel request always agree even
      // if the user clicks Cancel meanwhile.
      bool bBreak = IsBreakWorkThread;

      // If the flag is false and the thread is finished, success is reported. If the flag is true,
      // an abort is reported whether or not the thread has finished. If neither holds, nothing is
      // queued.
      if (bBreak || in_bThreadFinished)
      {
        // UpdateFinished touches controls, so it is queued to the UI thread instead of running on
        // the caller's thread.
        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Invoker)delegate ()
        {
          UpdateFinished(bBreak);
        });
      }

      return bBreak; // return true if we want to cancel the current thread. 
    }

    /// <summary>
    /// UpdateFinished is invoked after the thread UpdateNewData has finished or was cancelled
    /// </summary>
    /// <param name="in_bUpdateBreak"></param>
    public bool UpdateFinished(bool in_bUpdateBreak)
    {
      bool bBreak = in_bUpdateBreak;
      string text;
      string message;

      if (bBreak == true)
      {
        // canceled by user   
        EndWorkThread();
        text = "id_process_abortet";
      }
      else
      {
        // After success the update button stays disabled and Cancel becomes OK, so the dialog can
        // only be closed.
        EndUpdateWorkThreadOK();
        text = "id_update_new_data_succes";
        btnCancel.Content = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_ok");
      }

      message = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", text);
      UpdateTxtMessage(message, bBreak);

      return bBreak;
    }

    private void BeginWorkThread()
    {
      // not blocking     
      this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Invoker)delegate ()
      {
        // Clearing the flag here lets a new run proceed after an earlier cancel.
        IsBreakWorkThread = false;
        btnProdUpdateData.IsEnabled = false;
        ShowRoundProgressCtrl(true);
      });
    }

    private void EndWorkThread()
    {
      // not blocking     
      this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Invoker)delegate ()
      {
        btnProdUpdateData.IsEnabled = true;
        ShowRoundProgressCtrl(false);
      });
    }

    private void EndUpdateWorkThreadOK()
    {
      // not blocking     
      this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Invoker)delegate ()

      {
        btnProdUpdateData.IsEnabled = false;
        ShowRoundProgressCtrl(false);
      });
    }

    /// <summary>
    /// Hidden rather than Collapsed keeps the label's space, so the message column does not shift.
    /// </summary>
    private void ShowRoundProgressCtrl(bool in_bShow)
    {
      if (in_bShow == true)
      {
        lableProgressCircle.Visibility = Visibility.Visible;
      }
      else
      {
        lableProgressCircle.Visibility = Visibility.Hidden;
      }
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      // cancel means cancel.....     
      IsBreakWorkThread = true;
      System.Threading.Thread.Sleep(10);
      // Setting DialogResult closes a window opened with ShowDialog. The worker is not joined, and
      // only the set flag makes its next callback report an abort.
      this.DialogResult = true;
    }

    private void btnProdUpdateData_Click(object sender, RoutedEventArgs e)
    {
      if (m_bUpdateEnabled == true)
      {
        StartUpdateData();
      }
    }

    public garneRix.DataModel.ShopModel ShopModel
    {
      get
      {
        // Returns null when no DataContext is set, and throws if the DataContext is not a
        // ShopModel.
        return (garneRix.DataModel.ShopModel)this.DataContext;
      }
    }
  }
}
