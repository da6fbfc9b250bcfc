using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace beltaRia
{
	//! Custom Label with faked button layout
	internal class ClickableLabel : System.Windows.Controls.Label
	{
		//! Bevel effects for reset, select and over
		public static BevelBitmapEffect m_ResetEffect = new BevelBitmapEffect();
		/// <summary>
		/// Shared by every ClickableLabel instance; the effects are configured once in the static
		/// constructor and assigned by reference, so changing one property changes every label
		/// using it.
		/// </summary>
		public static BevelBitmapEffect m_SelectEffect = new BevelBitmapEffect();
		public static BevelBitmapEffect m_OverEffect = new BevelBitmapEffect();
		/// <summary>
		/// Per label: the effect saved on mouse enter, restored on mouse leave.
		/// </summary>
		public BevelBitmapEffect m_tmpEffect = null;
		private bool m_bOver = false;

		//! Redefinition of RoutedEvent
		public static readonly System.Windows.RoutedEvent ClickEvent = System.Windows.Controls.Primitives.ButtonBase.ClickEvent.AddOwner(typeof(ClickableLabel));

		//! Constructor
		static ClickableLabel()
		{
			//! Init reset effect
			m_ResetEffect.Relief = 0.3;
			m_ResetEffect.BevelWidth = 4;
			m_ResetEffect.Smoothness = 0.3;
			m_ResetEffect.LightAngle = 135;
			m_ResetEffect.EdgeProfile = EdgeProfile.CurvedOut;

			//! Init select effect
			m_SelectEffect.Relief = 0.3;
			m_SelectEffect.BevelWidth = 4;
			m_SelectEffect.Smoothness = 0.3;
			// Light from 330 degrees instead of 135 flips the bevel shading, which makes the label
			// look pressed compared with the reset effect.
			m_SelectEffect.LightAngle = 330;
			m_SelectEffect.EdgeProfile = EdgeProfile.CurvedOut;

			//! Init mouse over effect
			m_OverEffect.Relief = 0.1;
			// Half the bevel width and a lower relief keep the hover look lighter than the pressed
			// look.
			m_OverEffect.BevelWidth = 2;
			m_OverEffect.Smoothness = 0.1;
			m_OverEffect.LightAngle = 330;
			m_OverEffect.EdgeProfile = EdgeProfile.CurvedOut;
		}

		//! Handle clicked event
		public event System.Windows.RoutedEventHandler Click
		{
			// Handlers attach to the routed ButtonBase.ClickEvent, so ancestors listening for
			// Button.Click also receive clicks from this label.
			add { AddHandler(ClickEvent, value); }
			remove { RemoveHandler(ClickEvent, value); }
		}

		//! Mouse button down handler
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			//! Call base function
			base.OnMouseDown(e);

			//! Capture mouse to own focus
			CaptureMouse();
		}

		//! Mouse button up handler
		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			//! Call base function
			base.OnMouseUp(e);

			//! If mouse is captered do next
			if (IsMouseCaptured)
			{
				//! Release mouse
				ReleaseMouseCapture();

				//! If mouse is over fire click event
				if (IsMouseOver)
				{
					//! Route mouse click
					RaiseEvent(new System.Windows.RoutedEventArgs(ClickEvent, this));
				}
			}
		}

		//! Mouse move handler
		protected override void OnMouseMove(MouseEventArgs e)
		{
			//! Call base function
			base.OnMouseMove(e);

			//! If mouse has enterd the control
			if (!m_bOver)
			{
				//! Save old effect
				m_tmpEffect = (BevelBitmapEffect)BitmapEffect;

				//! Assume over effect
				BitmapEffect = m_OverEffect;

				//! Set over state
				m_bOver = true;
			}

		}

		//! Mouse leave handler
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			//! Call base function
			base.OnMouseLeave(e);

			//! If mouse has leaved that control
			if (m_bOver)
			{
				//! Only if an effect was saved
				if (null != m_tmpEffect)
				{
					//! Restore old effect
					BitmapEffect = m_tmpEffect;
				}
				
				//! Erase over state
				m_bOver = false;
			}

		}

		//! Reset to default bitmap effect
		public void ResetBitmapEffect()
		{
			// Does not touch m_tmpEffect, so a later mouse leave may still restore an effect saved
			// earlier.
			BitmapEffect = m_ResetEffect;
		}

		//! Select this item
		public void SelectBitmapEffect()
		{
			//! Pressed at position
			BitmapEffect = m_SelectEffect;
			// Saved as the restore target so that leaving the label after selection returns to the
			// pressed look, not the look from before the hover.
			m_tmpEffect = m_SelectEffect;

			//! Set over state
			m_bOver = true;
		}

	}
}
