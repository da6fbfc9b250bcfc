/*
 * Dialog that looks for and installs a newer build of the program. The constructor hands the
 * running assembly's version to an UpdateLauncher. On Loaded, if IsStartCheckForUpdate is set, a
 * new thread gives TryDownloadNewVersion to an MWorkThreadManager, with
 * BreakCheckForUpdatesThreadMessage as its break callback. That callback posts
 * UpdateCheckForUpdatesFinished to the UI thread, which colours the status text and enables Start
 * update when a file was downloaded. Start update asks the user, then ends the process once the
 * launcher reports the update started; Cancel raises the break flags and closes the dialog.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Threading;
using System.Windows.Threading;
using garneRix.DataModel;
using aeroLang;
using aeroManager;
using System.Reflection;
using aeroInfo;

namespace beltaRia
{
	//! Implements the software update dialog.
	public partial class UpdateSoftwareDialog : Window
	{
		private Thread workerThread;
		private bool m_bBreakWorkThread = false;
		private MWorkThreadManager m_workThreadManager;
		private bool m_bStartCheckForUpdate = true;
		private UpdateLauncher m_updateLauncher = new UpdateLauncher();

		public bool IsStartCheckForUpdate
		{ get { return m_bStartCheckForUpdate; } set { m_bStartCheckForUpdate = value; } }

		public bool IsBreakWorkThread
		{ get { return m_bBreakWorkThread; } set { m_bBreakWorkThread = value; } }

		//! Constructor
		public UpdateSoftwareDialog()
		{
			string newVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			m_updateLauncher.Init(newVersion);

			//! Call initializer of XAML
			InitializeComponent();

			Loaded += new RoutedEventHandler(this_Loaded);
			Unloaded += new RoutedEventHandler(this_Unloaded);
		} // UpdateSoftwareDialog()

		private void Init()
		{
			if (IsStartCheckForUpdate)
				StartCheckForUpdate();
		}

		//! Loaded event handler
		private void this_Loaded(object sender, RoutedEventArgs e)
		{
			//! Init Events handler
			MainBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

			Init();
			e.Handled = true;
		}

		//! Unloaded event handler
		private void this_Unloaded(object sender, RoutedEventArgs e)
		{
			//! Close Events handler
			MainBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
			e.Handled = true;
		}

		//! Mouse down handler
		private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		/// <summary>
		/// Can be called from any thread: the colour and text are set later on the UI thread, dark
		/// red for errors and dark green otherwise.
		/// </summary>
		public void UpdateTxtMessage(string state, bool error)
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(
					() =>
					{
						SolidColorBrush br;
						if (error)
						{
							br = new SolidColorBrush(Colors.DarkRed);
						}
						else
						{
							br = new SolidColorBrush(Colors.DarkGreen);
						}

						txtUpdateSoftwareMsg.Foreground = br;
						txtUpdateSoftwareMsg.Text = state;

						Thread.Sleep(10);
					}
				));
		}

		private void ShowProgressCtrl(bool in_bShow)
		{
			if (true == in_bShow)
			{
				progressBar.Visibility = Visibility.Visible;
			}
			else
			{
				progressBar.Visibility = Visibility.Hidden;
			}
			progressBar.IsIndeterminate = in_bShow;
		}

		/// <summary>
		/// Posted to the UI thread: clears the break flag, disables Start update and shows an
		/// indeterminate progress bar until EndWorkThread hides it.
		/// </summary>
		void BeginWorkThread()
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(
					() =>
					{
						IsBreakWorkThread = false;
						btnStartUpdate.IsEnabled = false;
						ShowProgressCtrl(true);
					}
				));
		}

		void EndWorkThread()
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(
					() =>
					{
						ShowProgressCtrl(false);
					}
				));
		}

		public void CheckForUpdates()
		{
			if (null != m_updateLauncher)
			{
				// A fresh manager for each check, reset before the break callback and the download
				// function are set and Go is called.
				m_workThreadManager = new MWorkThreadManager();
				m_workThreadManager.Reset();
				m_workThreadManager.AddBreakThreadMessage(new DBreakThreadMessage(this.BreakCheckForUpdatesThreadMessage));
				m_workThreadManager.SetThreadFunc(m_updateLauncher.TryDownloadNewVersion);
				m_workThreadManager.Go();
			}

		}

		public void StartCheckForUpdate()
		{
			string state = "";
			state = MultiLanguageProvider.Instance.GetValue("MP", "id_check_for_exist_updates");

			UpdateTxtMessage(state, false);

			BeginWorkThread();

			workerThread = new Thread(CheckForUpdates);
			workerThread.Start();

			// Waits on the UI thread until the worker has started; it may already have ended.
			while ((workerThread.ThreadState & ThreadState.Unstarted) != 0)
				;
			Thread.Sleep(10);
		}

		public bool BreakCheckForUpdatesThreadMessage(bool in_bThreadFinished)
		{
			// Read once so the value tested, the value posted and the value returned agree even if
			// Cancel sets the flag meanwhile; nothing is posted while the work runs unbroken.
			bool bBreak = IsBreakWorkThread;
			if ((true == bBreak) || (true == in_bThreadFinished))
			{
				this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(
						() =>
						{
							UpdateCheckForUpdatesFinished(bBreak);
						}
					));
			}
			return bBreak;
		}

		public bool UpdateCheckForUpdatesFinished(bool in_bUpdateBreak)
		{
			bool bBreak = in_bUpdateBreak;
			string state = "";
			string labelString = "";
			// Runs on the UI thread; hiding the progress bar is posted again and happens after
			// this method returns.
			EndWorkThread();
			if (bBreak)
			{
				state = "id_process_abortet";
				labelString = MultiLanguageProvider.Instance.GetValue("MP", state);
			}
			else
			{
				// An empty file name means nothing was downloaded; NewVersion "-1" is reported as
				// an error, anything else as no update available.
				if (m_updateLauncher.NewVersionFileName == "")
				{
					if (m_updateLauncher.NewVersion == "-1")
						state = "id_error";
					else
						state = "id_no_new_updates_available";
					labelString = MultiLanguageProvider.Instance.GetValue("MP", state);
					btnCancel.Content = MultiLanguageProvider.Instance.GetValue("MP", "id_cancel");

				}
				else
				{
					state = "id_download_succes";

					labelString = "Version " + m_updateLauncher.NewDotVersion + " " +
						MultiLanguageProvider.Instance.GetValue("MP", state);
					btnStartUpdate.IsEnabled = true;
				}
			}

			// Red for a break or an error, green for no update and for a completed download.
			UpdateTxtMessage(labelString, bBreak || state == "id_error");

			return bBreak;
		}

		public void StartUpdateNewVersion()
		{
			if (null == m_updateLauncher)
				return;
			bool bRet = false;

			// Without a downloaded file there is nothing to install; with one, the user must
			// answer Yes before StartUpdate runs.
			if (m_updateLauncher.NewVersionFileName != "")
			{
				string messageBoxText = "Version " + m_updateLauncher.NewDotVersion + " ";
				messageBoxText += MultiLanguageProvider.Instance.GetValue("MP", "id_install_update_quest");
				string caption = MultiLanguageProvider.Instance.GetValue("MP", "id_software_update");
				MessageBoxResult rslt = MessageBox.Show(messageBoxText, caption, MessageBoxButton.YesNo);

				if (MessageBoxResult.Yes == rslt)
					bRet = m_updateLauncher.StartUpdate();
			}
			else
			{
				MessageBox.Show("File not found", "Error in StartUpdateNewVersion");
			}

			// Only a successful StartUpdate closes the shop window and ends the process with exit
			// code 0.
			if (true == bRet)
			{
				if (null != App.ShopModel)
					App.ShopModel.CloseWindow();
				System.Environment.Exit(0);
			}
		}

		//! Abort update
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// The instance flag is what BreakCheckForUpdatesThreadMessage reports to the manager,
			// and the static flag is set on UpdateLauncher as well; the dialog then closes with
			// DialogResult true.
			IsBreakWorkThread = true;
			UpdateLauncher.IsUserBreakSearchForUpdate = true;
			Thread.Sleep(10);

			DialogResult = true;
		}

		//! Update software
		private void btnStartUpdate_Click(object sender, RoutedEventArgs e)
		{
			StartUpdateNewVersion();
		}
	}
}
