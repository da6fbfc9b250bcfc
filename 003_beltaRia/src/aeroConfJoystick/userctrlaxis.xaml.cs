using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace beltaRia.aeroConfJoystick
{
    /// <summary>
    /// Interaktionslogik für UserCtrlAxis.xaml
    /// </summary>
    public partial class UserCtrlAxis : UserControl
    {
        private Axis m_axis;

        public UserCtrlAxis()
        {
            InitializeComponent();
            // Items must exist before Init sets SelectedIndex. Each item's position is read as its
            // EAxisEvent value, so the order of Axis.AxisEvents must match the enum.
            InitCmb();
        }

        /// <summary>
        /// Change the Axis Eventhandle by value of the in_nIndex parameter.
        /// </summary>
        /// <param name="nIndex"></param>
        public void ChangeAxisEventHandle(int nIndex)
        {
            cmbAxisEvents.SelectedIndex = nIndex;
            cmbAxisEvents.UpdateLayout();
        }

        /// <summary>
        /// Initialize the user control with axis.
        /// </summary>
        /// <param name="in_axis"></param>
        public void Init(Axis in_axis)
        {
            m_axis = in_axis;
            this.DataContext = in_axis;

            if (m_axis != null)
            {
                txtAxisName.Text = "Axis Nr." + m_axis.Index.ToString() + " <" + m_axis.Name + ">";
                // Setting SelectedIndex raises SelectionChanged. Because m_axis is already
                // assigned, that handler writes the same value back to the axis.
                cmbAxisEvents.SelectedIndex = (int)m_axis.AxisEvent;
                // Lets the axis move this combobox itself. The axis then holds a reference to this
                // control.
                m_axis.ChangeAxisEventHandle = new Axis.ChangeAxisEventDel(ChangeAxisEventHandle);
            }
        }

        /// <summary>
        /// Init combobox to display Axis behavior for user control.
        /// </summary>
        public void InitCmb()
        {
            foreach (string item in Axis.AxisEvents)
            {
                cmbAxisEvents.Items.Add(item);
            }
        }

        /// <summary>
        /// Change the axis event handler of selected combobox item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbAxisEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(m_axis != null)
            {
                // The item position is cast straight to the enum. This relies on AxisEvents and
                // EAxisEvent having the same order.
                m_axis.AxisEvent = (EAxisEvent)cmbAxisEvents.SelectedIndex;
            }
            if(e != null)
            {
                e.Handled = true;
            }
        }
    }
}
