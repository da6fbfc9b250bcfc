/*
 * Joystick holds a device's name, GUID and list of Axis objects and writes them out as one INI
 * section. As a language listener it raises PropertyChanged for WarningTxt on a culture change.
 * The warning getter then rebuilds the text in the new language whenever IsDefaultAxisNames is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using aeroLang;

namespace beltaRia.aeroConfJoystick
{
    ///////////////////////////////////////////////////////////////////////////////////////////////
    // Joystick

    public class Joystick : AeroElement, IEventListener
    {
        ///////////////////////////////////////////////////////////////////////////////////////////
        // Language

        private string m_strLanguage = "en";
        /// <summary>
        /// Stored on a culture change; WarningTxt does not read it.
        /// </summary>
        public string Language
        {
            get { return m_strLanguage; }
            set { m_strLanguage = value; }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // WarningTxt

        private string m_strWarningTxt = "";
        public string WarningTxt
        {
            get 
            {
                // The getter recomputes the text from IsDefaultAxisNames on every read, replacing
                // anything stored through the setter. With default names it starts with a newline
                // and holds the translated warning; otherwise it is empty.
                if (IsDefaultAxisNames == false)
                {
                    m_strWarningTxt = "";
                }
                else
                {
                    m_strWarningTxt = "\n" + MultiLanguageProvider.Instance.GetValue("MP", "id_warning_is_default_axis_names");   
                }
                return m_strWarningTxt; 
            }
            set
            {
                m_strWarningTxt = value;
                OnPropertyChanged("WarningTxt");
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // CultChangeEventListener

        public virtual void InformCultureChanged()
        {
            try
            {
                // change warning string
                Language = MultiLanguageProvider.Instance.GetCurLangName();
                // Raising the notification makes bound views read the getter again, which fetches
                // the warning in the new language.
                OnPropertyChanged("WarningTxt");
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error InformCultureChanged culture: " + e.ToString());
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // Name

        private string m_strName;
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
        // DefaultAxisNames

        private bool m_bDefaultAxisNames = false;
        public bool IsDefaultAxisNames
        {
            get { return m_bDefaultAxisNames; }
            // The setter raises no notification, so bound warning text refreshes only on the next
            // WarningTxt notification.
            set { m_bDefaultAxisNames = value; }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // GUID

        private string m_strGUID;
        public string GUID
        {
            get { return m_strGUID; }
            set
            {
                m_strGUID = value;
                OnPropertyChanged("GUID");
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // AxisList

        private List<Axis> m_axisList = new List<Axis>();
        public List<Axis> AxisList
        {
            get { return m_axisList; }
        }
        /// <summary>
        /// Axes are kept in insertion order with no duplicate check, and GetIniBlock writes them in
        /// that order.
        /// </summary>
        public void AddAxis(Axis in_axis)
        {
            AxisList.Add(in_axis);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // Ini file methods

        public string GetIniBlock()
        {
            // For name "Stick", GUID g and one axis with Index 0, name "X", reverse on and an
            // event named AXIS_RUDDER_SET, the output is "[Stick]", "Name = Stick", "Guid = g",
            // "Axis_0_Name = X", "Axis_0_Event = AXIS_RUDDER_SET" and "Axis_0_Reverse = 1", each
            // ending in CRLF.
            string sRet = "";
            string sLine = "";

            sLine = "[" + Name + "]\r\n";
            sRet += sLine;
            sLine = "Name = " + Name + "\r\n";
            sRet += sLine;
            sLine = "Guid = " + GUID + "\r\n";
            sRet += sLine;

            foreach (var axis in m_axisList)
            {
                // Keys use the axis's Index property, not its list position, so two axes with the
                // same Index produce the same keys.
                string AxisNr = "Axis_" + axis.Index.ToString();

                sLine = AxisNr + "_Name = " + axis.Name + "\r\n";
                sRet += sLine;

                // The enum's integer value selects the name from Axis.AxisEvents.
                sLine = AxisNr + "_Event = " + Axis.AxisEvents[(int)axis.AxisEvent] + "\r\n";
                sRet += sLine;

                // The reverse flag is written as 1 or 0.
                int nTmp = (axis.IsReverse) ? 1 : 0;

                sLine = AxisNr + "_Reverse = " + nTmp.ToString() + "\r\n";
                sRet += sLine;
            }

            return sRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // helper methods

        private string MLTranslateString(string in_strID)
        {
            // Looks up the string id in the "MP" section of the language provider.
            return MultiLanguageProvider.Instance.GetValue("MP", in_strID);
        }
    }
    ///////////////////////////////////////////////////////////////////////////////////////////////
}
