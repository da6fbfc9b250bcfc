/*
 * AeroElement supplies PropertyChanged notification. Axis describes one joystick axis: index,
 * name, reverse flag and the simulator event assigned to it. AxisEvents turns an EAxisEvent into
 * its name by integer position, as Joystick.GetIniBlock does, and ConvertStrToEv maps a name back
 * to the enum. Setting AxisEvent calls the ChangeAxisEventHandle callback with the new integer
 * value and then raises PropertyChanged.
 */
using System;
using System.ComponentModel;

namespace beltaRia.aeroConfJoystick
{
    ///////////////////////////////////////////////////////////////////////////////////////////////
    // AeroElement

    public class AeroElement
    {
        ///////////////////////////////////////////////////////////////////////////////////////////
        // PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Does nothing when there are no subscribers.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////
    // Axis

    public class Axis : AeroElement
    {
        public delegate void ChangeAxisEventDel(int nIndex);
        /// <summary>
        /// A public single-delegate field, so any caller can replace or clear the callback.
        /// </summary>
        public ChangeAxisEventDel ChangeAxisEventHandle;

        ///////////////////////////////////////////////////////////////////////////////////////////
        // string conversation

        private static string[] m_strAxisEvents;
        public static string[] AxisEvents
        {
            get
            {
                // Built on first access with seven entries. GetIniBlock indexes it by
                // (int)axis.AxisEvent, so the positions must match the enum's integer values, and
                // a value of 7 or more would throw IndexOutOfRangeException.
                if (m_strAxisEvents == null)
                {
                    m_strAxisEvents = new string[7];
                    m_strAxisEvents[0] = "AXIS_AILERONS_SET";
                    m_strAxisEvents[1] = "AXIS_ELEVATOR_SET";
                    m_strAxisEvents[2] = "AXIS_THROTTLE_SET";
                    m_strAxisEvents[3] = "AXIS_THROTTLE1_SET";
                    m_strAxisEvents[4] = "AXIS_THROTTLE2_SET";
                    m_strAxisEvents[5] = "AXIS_RUDDER_SET";
                    m_strAxisEvents[6] = "UNDEF";
                }
                return m_strAxisEvents;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public static EAxisEvent ConvertStrToEv(string in_value)
        {
            EAxisEvent ev = EAxisEvent.UNDEF;
            // Surrounding spaces are trimmed and the comparison is case-sensitive, so "
            // AXIS_RUDDER_SET " maps to AXIS_RUDDER_SET. "axis_rudder_set", "UNDEF" and any
            // unknown name give UNDEF.
            string strTmp = in_value.Trim();
            if (strTmp == "AXIS_AILERONS_SET")
            {
                ev = EAxisEvent.AXIS_AILERONS_SET;
            }
            else if (strTmp == "AXIS_ELEVATOR_SET")
            {
                ev = EAxisEvent.AXIS_ELEVATOR_SET;
            }
            else if (strTmp == "AXIS_THROTTLE_SET")
            {
                ev = EAxisEvent.AXIS_THROTTLE_SET;
            }
            else if (strTmp == "AXIS_THROTTLE1_SET")
            {
                ev = EAxisEvent.AXIS_THROTTLE1_SET;
            }
            else if (strTmp == "AXIS_THROTTLE2_SET")
            {
                ev = EAxisEvent.AXIS_THROTTLE2_SET;
            }
            else if (strTmp == "AXIS_RUDDER_SET")
            {
                ev = EAxisEvent.AXIS_RUDDER_SET;
            }
            return ev;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // Index

        private int m_nIndex = 0;
        public int Index
        {
            get { return m_nIndex; }
            set
            {
                m_nIndex = value;
                OnPropertyChanged("Index");
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // Name

        private string m_strName = "undef";
        public string Name
        {
            get { return m_strName; }
            set
            {
                m_strName = value;
                OnPropertyChanged("Name");
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // Reverse

        private bool m_bReverse = false;
        public bool IsReverse
        {
            get { return m_bReverse; }
            set
            {
                m_bReverse = value;
                OnPropertyChanged("IsReverse");
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // AxisEvent

        private EAxisEvent m_axisEvent = EAxisEvent.UNDEF;
        public EAxisEvent AxisEvent
        {
            get
            {
                return m_axisEvent;
            }
            set
            {
                m_axisEvent = value;
                // The callback gets the new event as an int before bound views are notified; it
                // runs on every set, even when the value is unchanged.
                if (ChangeAxisEventHandle != null)
                {
                    ChangeAxisEventHandle((int)m_axisEvent);
                }
                OnPropertyChanged("AxisEvent");
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////
}
