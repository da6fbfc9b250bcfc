/*
 * Dialog that shows the activation data of the product selected in the ShopModel taken from
 * DataContext, and takes an activation key. OK is enabled only while the key box is not empty, and
 * IsOK tells the caller which button ended the dialog. The data can also be sent through a mail
 * form with a read-only body or shown in a preview dialog. Mouse and text handlers are attached on
 * Loaded and removed on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using garneRix.DataModel;
using aeroLang;

namespace beltaRia
{
	//! Implements the offline activate dialog.
	public partial class OfflineActivateDialog : Window
	{
		//! true == OK false == Abort
		private bool m_bOK = false;

		//! Constructor
		public OfflineActivateDialog()
		{
			//! Call initializer of XAML
			InitializeComponent();

			Loaded += new RoutedEventHandler(this_Loaded);
			Unloaded += new RoutedEventHandler(this_Unloaded);
		} // OfflineActivateDialog()

		//! Loaded event handler
		private void this_Loaded(object sender, RoutedEventArgs e)
		{
			//! Init Events handler
			grMain.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
			txtActKey.TextChanged += txtActKeyChangedEventHandler;

			InitActivateInData();
			UpdateOkBtn();
			e.Handled = true;
		}

		//! Unloaded event handler
		private void this_Unloaded(object sender, RoutedEventArgs e)
		{
			//! Close Events handler
			grMain.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
			txtActKey.TextChanged -= txtActKeyChangedEventHandler;
			e.Handled = true;
		}

		//! Mouse down handler
		private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		//! Confirm activation
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			IsOK = true;
			DialogResult = true;
		}

		private void UpdateOkBtn()
		{
			// Only an exactly empty text disables OK; a key made of spaces still enables it.
			btnOk.IsEnabled = (txtActKey.Text != "");
		}

		private void txtActKeyChangedEventHandler(object sender, TextChangedEventArgs args)
		{
			UpdateOkBtn();
			args.Handled = true;
		}

		//! Abort activation
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			IsOK = false;
			DialogResult = false;
		}

		public bool IsOK
		{
			get { return m_bOK; }
			set { m_bOK = value; }
		}

		public ShopModel ShopModel
		{
			get { return ((ShopModel)this.DataContext); }
		}

		private void InitActivateInData()
		{
			string data = "\r\n";

			// With no model or nothing selected the box shows just a line break; a selected
			// element must be a ShopProduct or the cast throws.
			if ((null != ShopModel) && (null != ShopModel.SelectedElement))
			{
				ShopProduct prod = (ShopProduct)ShopModel.SelectedElement;
				if (null != prod)
				{
					data = prod.GetAllProductActivationData();
				}
			}
			txtActivateData.Text = data;
		}

		private void btnEmailSend_Click(object sender, RoutedEventArgs e)
		{
			SupportMail mail = new SupportMail();
			mail.Info = MLTranslateString("id_mailer_offline_info");
			// ShopModel and its User must be set here, as both are dereferenced without a check.
			mail.UserName = ShopModel.User.UserNameSupport;
			mail.UserEmailAddress = ShopModel.User.UserMail;
			mail.Subject = "Offline Activation Telrebex-Launcher";
			mail.StdBody = txtActivateData.Text;

			MailForm mailCtrl = new MailForm();
			mailCtrl.DataContext = mail;
			// The activation data is the mail body and cannot be edited in the form.
			mailCtrl.IsReadOnlyStdTxt = true;
			mailCtrl.Owner = App.m_mainWindow;
			mailCtrl.ShowDialog();

			// After the mail form closes, an address entered there is written back to the user
			// together with the name; an empty address leaves the user unchanged.
			if ("" != mail.UserEmailAddress)
			{

				ShopModel.User.UserMail = mail.UserEmailAddress;
				ShopModel.User.UserNameSupport = mail.UserName;
			}
		}

		private String MLTranslateString(String in_strID)
		{
			return MultiLanguageProvider.Instance.GetValue("MP", in_strID);
		}

		private void btnShowActivationData_Click(object sender, RoutedEventArgs e)
		{
			//! Get selected item
			ShopProduct item = (ShopProduct)ShopModel.SelectedElement;

			if (null != item)
			{
				String displayData = item.GetAllProductActivationData();

				PreviewTextDialog previewDlg = new PreviewTextDialog();
				previewDlg.Owner = (Window)this;
				String title = MLTranslateString("id_title_activation_data");
				previewDlg.InitPreviewText(displayData, title);
				previewDlg.ShowDialog();
			}

		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			// Closing sets DialogResult without touching IsOK, so the caller still sees false
			// unless OK set it.
			DialogResult = true;
		}

	}
}
