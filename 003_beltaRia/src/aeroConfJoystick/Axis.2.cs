using System;
using System.ComponentModel;

namespace beltaRia.aeroConfJoystick
{
    /// <summary>
    /// Base of the joystick model. PropertyChanged is raised only when a handler is attached.
    /// </summary>
    public class AeroElement
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class Axis :  AeroElement
    {

        private string m_strName = "undef";
        private EAxisEvent m_axisEvent = EAxisEvent.UNDEF;

        static Axis()
        {
        }
        public delegate void ChangeAxisEventDel(int nIndex);
        public ChangeAxisEventDel ChangeAxisEventHandle;

        /// <summary>
        /// Built on first read. Joystick.GetIniBlock indexes this array with (int)AxisEvent, so the
        /// entry order must follow the numeric values of EAxisEvent, with "UNDEF" at index 6.
        /// </summary>
        private static string[] m_strAxisEvents = null;
        public static string[] AxisEvents
        {
            get
            {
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
        /// <summary>
        /// Trims surrounding whitespace and then matches case-sensitively. Any other text,
        /// including "UNDEF" or an empty string, maps to EAxisEvent.UNDEF. A null argument throws
        /// at Trim.
        /// </summary>
        public static EAxisEvent ConvertStrToEv(string in_value)
        {
            EAxisEvent ret = EAxisEvent.UNDEF;
            string strTemp = in_value.Trim();

            if (strTemp == "AXIS_AILERONS_SET")
            {
                ret = EAxisEvent.AXIS_AILERONS_SET;
            }
            else if (strTemp == "AXIS_ELEVATOR_SET" )
            {
                ret = EAxisEvent.AXIS_ELEVATOR_SET;
            }
            else if (strTemp == "AXIS_THROTTLE_SET" )
            {
                ret = EAxisEvent.AXIS_THROTTLE_SET;
            }
            else if (strTemp == "AXIS_THROTTLE1_SET" )
            {
                ret = EAxisEvent.AXIS_THROTTLE1_SET;
            }
            else if (strTemp == "AXIS_THROTTLE2_SET" )
            {
                ret = EAxisEvent.AXIS_THROTTLE2_SET;
            }
            else if (strTemp == "AXIS_RUDDER_SET" )
            {
                ret = EAxisEvent.AXIS_RUDDER_SET;
            }
            return ret;
        }


        private int m_nIndex;
        public int Index
        {
            get { return m_nIndex; }
            set
            {
                m_nIndex = value;
                OnPropertyChanged("Index");
            }
        }

        public string Name
        {
            get { return m_strName; }
            set
            {
                m_strName = value;
                OnPropertyChanged("Name");
            }
        }

        private bool m_bReverse;
        public bool IsReverse
        {
            get { return m_bReverse; }
            set
            {
                m_bReverse = value;
                OnPropertyChanged("IsReverse");
            }
        }

        public EAxisEvent AxisEvent
        {
            get { return m_axisEvent; }
            set
            {
                m_axisEvent = value;
                // The handler receives the new event as its integer value and runs before
                // PropertyChanged is raised.
                if (ChangeAxisEventHandle != null)
                {
                   ChangeAxisEventHandle((int)m_axisEvent);
                }
                OnPropertyChanged("AxisEvent");
            }
        }

    }
}
