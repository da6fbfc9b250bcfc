using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using garneRix.DataModel;
using aeroLang;
using obdeMex;

namespace beltaRia
{
	//! Implements the login dialog.
	public partial class LoginDialog : Window
	{
		//! Constructor
		public LoginDialog()
		{
			//! Call initializer of XAML
			InitializeComponent();

			Loaded += new RoutedEventHandler(this_Loaded);
			Unloaded += new RoutedEventHandler(this_Unloaded);
		} // LoginDialog()

		//! Loaded event handler
		private void this_Loaded(object sender, RoutedEventArgs e)
		{
			//! Init Events handler
			grMain.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
			e.Handled = true;
		}

		//! Unloaded event handler
		private void this_Unloaded(object sender, RoutedEventArgs e)
		{
			//! Close Events handler
			grMain.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
			e.Handled = true;
		}

		//! Mouse down handler
		private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		//! Login service
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			// Login runs before DialogResult is set, because setting DialogResult closes the
			// dialog.
			Login();
			DialogResult = true;
		}

		private void ShowRoundProgressCtrl(bool in_bShow)
		{
			if (true == in_bShow)
			{
				lableProgressCircle.Width = 60;
				for (int ii = 0; ii > 100000; ii++)
				{
				}
			}
			else
			{
				lableProgressCircle.Width = 0;
			}
		}

		//! Abort login
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// m_origMail is empty until the e-mail box has changed once; then there is nothing to
			// restore.
			if ("" == m_origMail)
			{
				DialogResult = false;
				return;
			}
			if (null != ShopModel)
			{
				ShopUser user = ShopModel.User;
				if (null != user)
				{
					user.UserMail = m_origMail;
				}
			}
			DialogResult = false;
		}

		public ShopModel ShopModel
		{
			get { return ((ShopModel)this.DataContext); }
		}

		private void txtBoxMail_TextChanged(object sender, RoutedEventArgs e)
		{
			// Records the address only on the first change, so Cancel can restore the value held
			// before the user edited it.
			if ("" != m_origMail)
			{
				return;
			}
			if (null != ShopModel)
			{
				ShopUser user = ShopModel.User;
				if (null != user)
				{
					m_origMail = user.UserMail;
				}
			}
		}

		private bool CheckEMailAddressFormat()
		{
			// Accepts any text containing exactly one '@'; "a@b@c" and "@" give 3 and 2 parts, so
			// the first is rejected and the second accepted.
			String[] strs = txtBoxEMail.Text.Split('@');
			if (2 == strs.Length)
			{
				return true;
			}
			AeroMessageBox.Show("Error", "EMail-Adresse prüfen!");
			return false;
		}

		// No sign-in server is asked: a well-formed address is kept on the user, a refused one
		// does not stay there.
		private void Login()
		{
			if (null == ShopModel || null == ShopModel.User)
			{
				return;
			}
			ShopUser user = ShopModel.User;
			if (!CheckEMailAddressFormat())
			{
				if ("" != m_origMail)
				{
					user.UserMail = m_origMail;
				}
				return;
			}
			ShowRoundProgressCtrl(true);
			user.UserMail = txtBoxEMail.Text;
			txtActitateMsg.Text = user.UserMail;
			ShowRoundProgressCtrl(false);
		}

		private String m_origMail = "";
	}
}
