using System;
using System.Collections.Generic;

namespace beltaRia.aeroConfJoystick
{
    public class Joystick :  AeroElement, aeroLang.IEventListener
    {

        private string m_strName;
        private bool m_bDefaultAxisNames;
        private string m_strGUID;

        private string m_strLanguage = "en";
        public string Language
        {
            get { return m_strLanguage; }
            set { m_strLanguage = value; }
        }

        private string m_strWarningTxt = "";
        public string WarningTxt
        {
            // Recomputed from IsDefaultAxisNames on every read, so any value given to the setter
            // is replaced at the next read. The result is empty when the names are not defaults,
            // and otherwise a newline followed by the translated warning.
            get 
            {
                if (!this.IsDefaultAxisNames)
                {
                    m_strWarningTxt = "";
                }
                else
                {
                    m_strWarningTxt = "\n" + aeroLang.MultiLanguageProvider.Instance.GetValue("MP","id_warning_is_default_axis_names");
                }
                return m_strWarningTxt; 
            }
            set
            {
                m_strWarningTxt = value;
                OnPropertyChanged("WarningTxt");
            }
        }

        #region aeroLang.IEventListener Members

        public virtual void InformCultureChanged()
        {
            try
            {
                Language = aeroLang.MultiLanguageProvider.Instance.GetCurLangName();
                // Raising WarningTxt makes bindings read it again, which fetches the warning in
                // the new language.
                OnPropertyChanged("WarningTxt");

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error InformCultureChanged culture: " + ex.ToString());
            }
        }

        #endregion

        public string Name
        {
            get { return m_strName; }
            set {
                m_strName = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsDefaultAxisNames
        {
            get { return m_bDefaultAxisNames; }
            set
            {
                m_bDefaultAxisNames = value;
            }
        }

        public string GUID
        {
            get { return m_strGUID; }
            set
            {
                m_strGUID = value;
                OnPropertyChanged("GUID");
            }
        }

        private List<Axis> m_axisList = new List<Axis>();
        public List<Axis>AxisList
        {
            // Returns the live list, so changes to it go straight into the order of GetIniBlock's
            // output.
            get { return m_axisList; }
        }

        public void AddAxis(Axis in_axis)
        {
            AxisList.Add(in_axis);
        }
        /// <summary>
        /// Example: Name "Stick", GUID "G" and one reversed axis with Index 0, Name "X" and
        /// AxisEvent AXIS_RUDDER_SET give "[Stick]", "Name = Stick", "Guid = G", "Axis_0_Name = X",
        /// "Axis_0_Event = AXIS_RUDDER_SET" and "Axis_0_Reverse = 1", each ending in CRLF. Axes
        /// follow list order, and Index values are not checked for duplicates.
        /// </summary>
        public string GetIniBlock()
        {
            string strBlock = "";
            string strHelp = "";
            strHelp = "[" + Name + "]" + "\r\n";
            strBlock += strHelp;
            strHelp = "Name = " + Name + "\r\n";
            strBlock += strHelp;
            strHelp = "Guid = " + GUID + "\r\n";
            strBlock += strHelp;

            foreach (Axis axis in m_axisList)
            {
                string strIdxAxis = "Axis_" + axis.Index.ToString();
                strHelp = strIdxAxis + "_Name = " + axis.Name + "\r\n";
                strBlock += strHelp;
                strHelp = strIdxAxis + "_Event = " + Axis.AxisEvents[(int)axis.AxisEvent] + "\r\n";
                strBlock += strHelp;
                int nRev = (axis.IsReverse) ? 1 : 0;
                strHelp = strIdxAxis + "_Reverse = " + nRev.ToString() + "\r\n";
                strBlock += strHelp;
            }
            return strBlock;
        }
        #region private methods
        private string MLTranslateString(string in_strID)
        {
            return aeroLang.MultiLanguageProvider.Instance.GetValue("MP", in_strID);
        }

        #endregion
    }
}
