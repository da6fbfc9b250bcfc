/*
 * Draggable dialog that hosts a support-mail editor and closes itself when sending ends. On load
 * it passes its DataContext, a SupportMail model, on to the inner editor control and gives the
 * model a SendFinished callback. When the model calls that callback, the dialog shows a short
 * success or error message and sets DialogResult to true. Cancel and Close both stop the model's
 * send thread before closing. The drag handler is attached on Loaded and detached on Unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace beltaRia
{
	/// <summary>
	/// Interaction logic for MailForm.xaml
	/// </summary>
	public partial class MailForm : Window
	{
		public MailForm()
		{
			this.InitializeComponent();

			this.Loaded += new RoutedEventHandler(this_Loaded);
			this.Unloaded += new RoutedEventHandler(this_Unloaded);
		}

		/// <summary>
		/// Only stored here; it reaches the inner editor once, in this_Loaded, so setting it after
		/// loading has no effect on the editor.
		/// </summary>
		public bool IsReadOnlyStdTxt
		{
			get { return m_bReadOnlyStdTxt; }
			set { m_bReadOnlyStdTxt = value; }
		}

		private bool SendFinished()
		{
			bool bRet = false;

			// The dialog and DialogResult are only touched through the dispatcher, so this works
			// whichever thread the model calls it from; Invoke waits for it, so bRet holds the result.
			this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Invoker(() =>
			{
				var editModel = this.DataContext as garneRix.DataModel.SupportMail;
				if (editModel != null)
				{
					// SendOK is read inside the dispatcher call; it decides both the message shown
					// and the value returned to the model.
					bRet = editModel.SendOK;

					ShortMsgDialog msgWnd = new ShortMsgDialog();
					msgWnd.Owner = App.m_mainWindow;

					if (bRet)
					{
						// Message texts come from the "MP" section of the language provider, so
						// they follow the current UI language.
						msgWnd.MessageTxt = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_mailer_send_ok");
						msgWnd.MsgType = EMessageType.INFO;
						msgWnd.ShowTime = 2000;
					}
					else
					{
						msgWnd.MessageTxt = aeroLang.MultiLanguageProvider.Instance.GetValue("MP", "id_mailer_send_error");
						msgWnd.MsgType = EMessageType.ERROR;
						msgWnd.ShowTime = 2500;
					}
					// The message dialog is modal, so this dispatcher call and the model's caller
					// wait until it closes.
					msgWnd.ShowDialog();

					// Setting DialogResult closes this dialog as soon as the message is dismissed.
					DialogResult = true;
				}
			}));

			return bRet;
		}

		private void this_Loaded(object sender, RoutedEventArgs e)
		{
			
			mainBorder.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(mainBorder_MouseLeftButtonDown);

			// The model is wired only when DataContext was set before the window loaded; otherwise
			// no SendFinished callback exists.
			if(this.DataContext != null)
			{
				m_ctrlSupportEmail.DataContext = this.DataContext;
				garneRix.DataModel.SupportMail editModel = this.DataContext as garneRix.DataModel.SupportMail;

				editModel.SendFinished = new garneRix.DataModel.DelSendFinished(SendFinished);
			}

			m_ctrlSupportEmail.IsReadOnlyStdTxt = this.IsReadOnlyStdTxt;

			if (e != null)
				e.Handled = true;
		}

		private void this_Unloaded(object sender, RoutedEventArgs e)
		{
			mainBorder.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(mainBorder_MouseLeftButtonDown);

			if (e != null)
				e.Handled = true;
		}

		private void mainBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		/// <summary>
		/// Shared by Cancel and Close: it stops any running send, then closes the dialog.
		/// </summary>
		private void BreakSending()
		{
			var editModel = this.DataContext as garneRix.DataModel.SupportMail;
			if (editModel != null)
			{
				editModel.StopSendMailThread();
			}
			// The check skips the assignment when DialogResult is already true.
			if (DialogResult != true)
			{
				DialogResult = true;
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			BreakSending();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			BreakSending();
		}

		#region private Members
		private bool m_bReadOnlyStdTxt;
		#endregion private Members

	}
}
