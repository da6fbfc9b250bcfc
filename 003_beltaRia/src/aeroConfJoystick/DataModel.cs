/*
 * Lists the attached DirectInput game controllers as Joystick objects. Each one gets axis names
 * from the Standard.xml controls file under the roaming application data folder, or seven default
 * names if none are found there. Saved event and reverse settings are then restored from
 * sel_joystick.ini in the common application data folder. Init runs these steps in that order.
 * SaveIniFile checks that six flight-control events are not assigned twice, writes one block per
 * joystick, and then copies newer panel DLLs from the working directory's resource folder into
 * aircraft panel folders under the simulator install path. The list, the selected joystick, the
 * index and the index string are shared state that ListForward and ListBack move together. Most
 * errors are shown in message boxes rather than thrown.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Xml;
using System.Windows.Forms;

using Microsoft.DirectX.DirectInput;
using Microsoft.Win32;

using aeroLang;

#endregion


namespace beltaRia.aeroConfJoystick
{
    /// <summary>
    /// Owns the joystick list and the current selection; each selection setter raises
    /// OnPropertyChanged, which is not declared in this class, so bound views see every change.
    /// </summary>
    public class DataModel : AeroElement, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Cleared and refilled by FindJoysticks; FindDevice, CheckAxesValues and SaveIniFile all
        /// walk this same list, so its order is the order of the blocks written to the ini file.
        /// </summary>
        private List<Joystick>  m_joystickList = new List<Joystick>();
		private Joystick        m_selectJoystick;
        /// <summary>
        /// Stays -1 until Init selects the first joystick; if no joystick is attached it keeps -1
        /// and IndexString stays null.
        /// </summary>
        private int             m_nSelectJoystickIndex = -1;
        private string          m_strIndexString;
        private bool            m_bInfoRead;



        /// <summary>
        /// Gets the joystick list.
        /// </summary>
        /// <value>The joystick list.</value>
        public List<Joystick> JoystickList
        {
            // Returns the live list, not a copy, so anything a caller adds or removes changes what
            // this model saves and searches.
            get { return m_joystickList; }
        }

        /// <summary>
        /// Gets or sets the select joystick.
        /// </summary>
        /// <value>The select joystick.</value>
		public Joystick SelectJoystick
		{
			get { return m_selectJoystick; }
			set { 
                // Setting the joystick does not move the index; Init and the List methods set
                // both, and other callers must do the same to keep them matched.
                m_selectJoystick = value;
                OnPropertyChanged("SelectJoystick");
            }
		}

        /// <summary>
        /// Gets or sets the index of the select joystick.
        /// </summary>
        /// <value>The index of the select joystick.</value>
        public int SelectJoystickIndex
        {
            get { return m_nSelectJoystickIndex; }
            set {
                m_nSelectJoystickIndex = value;
                // The shown text is one-based with dashes around it: index 0 gives "-1-", index 2
                // gives "-3-".
                int nIndex = m_nSelectJoystickIndex + 1;
                // Assigning through the property, not the field, makes IndexString raise its own
                // change notification before SelectJoystickIndex raises one.
                IndexString = "-" + nIndex.ToString() + "-";
                OnPropertyChanged("SelectJoystickIndex");
            }
        }

        /// <summary>
        /// Gets or sets the index + 1 with - - as string.
        /// </summary>
        /// <value>The index string.</value>
        public string IndexString
        {
            get { return m_strIndexString; }
            set {
                m_strIndexString = value;
                OnPropertyChanged("IndexString");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is info read.
        /// </summary>
        /// <value><c>true</c> if this instance is info read; otherwise, <c>false</c>.</value>
        public bool IsInfoRead
        {
            // Nothing else in this class reads or writes this flag; it only stores the value and
            // raises a notification.
            get { return m_bInfoRead;}
	        set {
                m_bInfoRead = value;
                OnPropertyChanged("IsInfoRead");
            }
        }


        #region methods
        #region ini file

        /// <summary>
        /// Gets the name of the ini file.
        /// </summary>
        /// <returns></returns>
        private string GetIniFileName()
        {
            // The empty string is the failure value; SaveIniFile checks for it, while LoadIniFile
            // passes it on to File.Exists, which then returns false.
            string IniFileName = "";

            string CommonApplicationData = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if( !Directory.Exists( CommonApplicationData) )
            {
                // The message box blocks until the user closes it, and then the empty name is
                // returned.
                MessageBox.Show("not find " + CommonApplicationData, "Error in GetIniFileName");

                return "";
            }

            // The ini file is shared by all users of the machine, because it sits in the common
            // rather than the per-user data folder.
            IniFileName = CommonApplicationData + "\\sel_joystick.ini";

            return IniFileName;
        }

        /// <summary>
        /// Inits this instance.
        /// </summary>
        public void Init()
        {
            // Device enumeration has to come first, because the selection and the ini values both
            // need the joystick list.
            FindJoysticks();

            // select first element in list
			if(m_joystickList.Count>0)
			{
				// The joystick is set before the index, so by the time the index notification
				// fires, SelectJoystick already holds the matching object.
				SelectJoystick = m_joystickList[0];
                SelectJoystickIndex = 0;

                // Saved settings are only read when at least one joystick is attached, because
                // LoadIniFile matches blocks against attached devices by GUID.
                LoadIniFile();
			}
        }
        #endregion

        /// <summary>
        /// Lists the forward.
        /// </summary>
        /// <returns></returns>
        public bool ListForward()
        {
            bool bRet = false;

            // Moves only when a next element exists; at the last element (or an empty list, where
            // Count - 1 is -1) nothing changes and false is returned.
            if (SelectJoystickIndex < JoystickList.Count - 1)
            {
                SelectJoystickIndex += 1;
                SelectJoystick = JoystickList[SelectJoystickIndex];
                // The result says whether a further forward step is still possible: with 3
                // joysticks, index 0 moves to 1 and returns true, and index 1 moves to 2 and
                // returns false.
                if (SelectJoystickIndex < JoystickList.Count - 1)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Lists the back.
        /// </summary>
        /// <returns></returns>
        public bool ListBack()
        {
            bool bRet = false;

            // At index 0, or -1 before Init, nothing moves and false is returned.
            if (SelectJoystickIndex > 0)
            {
                SelectJoystickIndex -= 1;
                SelectJoystick = JoystickList[SelectJoystickIndex];
                // Like ListForward, true means another step back is possible: index 2 moves to 1
                // and returns true, and index 1 moves to 0 and returns false.
                if (SelectJoystickIndex > 0)
                {
                    bRet = true;
                }
            }

            return bRet;
        }


        #region standard ini file find axis names

        /// <summary>
        /// Takes the text of a Name element and a bare GUID, and returns true when the part from
        /// the first '{' onward equals the braced GUID, ignoring case.
        /// </summary>
        private bool CheckGUID(string in_strTmp, string in_strGUID)
        {
            bool bRet = false;
            // The split must give exactly two parts, so text with no brace, or with two or more
            // '{' characters, never matches.
            string[] strTmps = in_strTmp.Split('{');
            if (strTmps.Length == 2)
            {
                // For "Stick{ab-12}" and GUID "AB-12", the two sides become "{AB-12}" and
                // "{AB-12}" and match; text outside the braces is ignored only on its left side.
                string strTmp2 = "{" + strTmps[1];
                strTmp2 = strTmp2.ToUpper();
                // joystick uses {GUID} in microsoft fsx\controls\standard.xml file
                // bei in_strGUID fehlten die {} - Klammern
                string strGUID = "{" + in_strGUID + "}";
                strGUID = strGUID.ToUpper(); 
                if (strTmp2 == strGUID)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Finds the axis names.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="io_strAxisNameList">The io_str axis name list.</param>
        private void FindAxisNames( XmlNode xmlNode, List<string> io_strAxisNameList )
        {
            string strTmp = "";

            // go through all child nodes
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                // Only element children count; text, comments and whitespace nodes are skipped.
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    // Each AxName text is appended in document order, so the order in the XML
                    // becomes the axis index order set in FindJoysticks.
                    if (childNode.Name == "AxName")
                    { 
                        // found one ax name
                        strTmp = childNode.InnerText;
                        // Duplicate names are kept; nothing here removes repeats.
                        io_strAxisNameList.Add(strTmp);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the axis.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="io_strAxisNameList">The io_str axis name list.</param>
        private void FindAxis( XmlNode xmlNode, List<string> io_strAxisNameList )
        {            
            // go through all child nodes
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    // Looks only at direct children of the map node, so Axis elements nested
                    // deeper are not found.
                    if (childNode.Name == "Axis")
                    {
                        // find all axis names
                        FindAxisNames(childNode, io_strAxisNameList);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the device GUID.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="in_strGUID">The in_str GUI.</param>
        /// <param name="io_strAxisNameList">The io_str axis name list.</param>
        /// <returns></returns>
        private bool FindDeviceGUID( XmlNode xmlNode, string in_strGUID, List<string> io_strAxisNameList )
        {
            // Holds the text of the first Name element met among the map's children.
            string strTmp = "";

            // go through all child nodes
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    // Only the first Name element decides the outcome: the method returns on it
                    // whether or not it matches, so later Name elements are never examined.
                    if (childNode.Name == "Name")
                    {
                        strTmp = childNode.InnerText;
                        bool bFoundGuid = CheckGUID(strTmp, in_strGUID);
                        if (bFoundGuid)
                        {
                            // Axes are read from the same map node that owns the matching Name,
                            // not from the Name element itself.
                            FindAxis(xmlNode, io_strAxisNameList);
                            return true;
                        }
                        else
                        {
                            // A non-matching Name ends the search of this map so that ReadXMLNode
                            // can continue with other nodes.
                            return false;
                        }
                    }
                }
            }

            // Reached when the map has no Name element at all.
            return false;
        }

        /// <summary>
        /// Reads the XML node.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="in_strGUID">The in_str GUI.</param>
        /// <param name="io_strAxisNameList">The io_str axis name list.</param>
        /// <returns></returns>
        private bool ReadXMLNode( XmlNode xmlNode, string in_strGUID, List<string> io_strAxisNameList )
        {
            // Walks the tree depth-first from the given node and stops at the first
            // SimControls.Map element whose Name matches the GUID, so at most one map adds names
            // to the list.
            bool bRet = false;

            // if this node is an element and its name is "SimControls.Map"
            if (xmlNode.NodeType == XmlNodeType.Element)
            { 
			    // Compared with case, so an element whose name differs only in case is treated as
			    // a plain node and its children are still searched.
			    if(xmlNode.Name == "SimControls.Map")
			    {
				    // A map that does not match still has its children searched by the loop below.
				    bRet = FindDeviceGUID( xmlNode, in_strGUID, io_strAxisNameList );
                    if( bRet )
                    {
                        return true; // found axis names in standard.xml
                    }
			    }
            }

			// go through all child nodes
			foreach( XmlNode childNode in xmlNode.ChildNodes )
			{
				// Returning as soon as a subtree reports success stops later siblings from adding
				// names from a second matching map.
				bRet = ReadXMLNode( childNode, in_strGUID, io_strAxisNameList );
                if (bRet)
                {
                    return true; // found axis names in standard.xml
                }
			}

            return false;
        }

        /// <summary>
        /// Gets the standard axis names.
        /// </summary>
        /// <param name="in_strGUID">The in_str GUI.</param>
        /// <param name="io_strAxisNameList">The io_str axis name list.</param>
        /// <returns></returns>
        private bool GetStandardAxisNames( string in_strGUID, List<string> io_strAxisNameList )
        {
            bool bRet = false;

            // ApplicationData is the per-user roaming folder, so the controls file is looked up
            // for the user running this program.
            string AppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string StandardFile = AppDataPath + "\\Microsoft\\FSX\\Controls\\Standard.xml";
            // This runs once per attached joystick from FindJoysticks, so with the file missing
            // the message appears once per device before the default names are used.
            if (!File.Exists(StandardFile))
            {
                MessageBox.Show("Missing " + StandardFile + " !", "Error in GetStandardAxisNames");
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(StandardFile);

                // The boolean result is not used; callers find out whether anything was found from
                // whether the list grew.
                ReadXMLNode(doc, in_strGUID, io_strAxisNameList);
            }
            catch (XmlException ex)
            {
                // Only XmlException is caught here; any other exception from loading the file goes
                // up to FindJoysticks and beyond.
                MessageBox.Show(ex.ToString(), "Error in GetStandardAxisNames");
            }

            return bRet;
        }
        #endregion

        #region default axis names

        /// <summary>
        /// Gets the default axis names, if no entry in standard.xml fsx file was found.
        /// </summary>
        /// <param name="io_strAxisNameList">The io_str axis name list.</param>
        /// <returns></returns>
        private bool GetDefaultAxisNames( List<string> io_strAxisNameList )
        {
            // Used by FindJoysticks only when the controls file gave no names for the device.
            bool bRet = true;

            // Seven names are added in this fixed order, so FindJoysticks gives them indices 0 to
            // 6.
            io_strAxisNameList.Add("XAxis");
            io_strAxisNameList.Add("YAxis");
            io_strAxisNameList.Add("ZAxis");
            io_strAxisNameList.Add("RxAxis");
            io_strAxisNameList.Add("RyAxis");
            io_strAxisNameList.Add("RzAxis");
            io_strAxisNameList.Add("Slider");

            return bRet;
        }
        #endregion

        #region find joysticks

        /// <summary>
        /// Finds the joysticks.
        /// </summary>
        public void FindJoysticks()
        {
            string strName;				// name product name
            string strGUID;             // GUID instance name
            List<string> strAxisNameList; // list to determine [<DeviceInput_ID>]
            Device myJoyDevice;

            // The list is emptied first, so calling this again rebuilds it from the devices
            // attached at that moment instead of adding duplicates.
            m_joystickList.Clear();

            // find joystick devices
            DeviceList _dlist = Manager.GetDevices(DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly);

            // if found:
            // - set axis names to standard axis names form MS FSX
            // - if no standard axis names available set them temporarily to default names
            if (_dlist.Count > 0)
            {
                // The counter only limits how often MoveNext runs; the loop body never uses i
                // itself.
                for (int i = 1; i <= _dlist.Count; i++)
                {
                    // MoveNext has to be called before Current, because the enumerator starts
                    // before the first element.
                    _dlist.MoveNext();

                    // create new Joystick 
                    Joystick tmpJoy = new Joystick();

                    DeviceInstance _instance = (DeviceInstance)_dlist.Current;
                    myJoyDevice = new Device(_instance.InstanceGuid);

                    // set joystick name
                    strName = myJoyDevice.DeviceInformation.ProductName.ToString().Trim();
				    tmpJoy.Name = strName;

                    // set joystick GUID
                    strGUID = myJoyDevice.DeviceInformation.InstanceGuid.ToString().Trim();
                    // The GUID is stored in upper case; FindDevice compares it with the ini file's
                    // Guid value using exact, case-sensitive string equality.
                    strGUID = strGUID.ToUpper();
                    tmpJoy.GUID = strGUID;


                    // get standard axis names
                    strAxisNameList = new List<string>();
                    // Any names found are appended to the new, empty list, so an empty list
                    // afterward means the controls file had no matching map or axis names.
                    GetStandardAxisNames(strGUID, strAxisNameList);
                    // if no standard axis ini file was found set them to default
                    if (strAxisNameList.Count() <= 0)
                    {
                        // The flag records that the names are the fallback set and were not read
                        // from the controls file.
                        GetDefaultAxisNames(strAxisNameList);
                        tmpJoy.IsDefaultAxisNames = true;
                    }

                    // set joystick axis names
                    for (int j = 0; j < strAxisNameList.Count(); j++)
                    {
                        Axis tmpAxis = new Axis();

                        tmpAxis.Name = strAxisNameList[j];
                        // The axis index is the position in the name list, so the controls file's
                        // AxName order (or the default order) decides the numbering.
                        tmpAxis.Index = j;

                        tmpJoy.AddAxis(tmpAxis);
                    }

                    // listen, while translation is done by MultiLanguageProvider, for new language
                    MultiLanguageProvider.Instance.AddListener(tmpJoy);
                    
                    // add to joystick list
                    m_joystickList.Add(tmpJoy);

                    // The device is acquired after its Joystick has been added to the list; the
                    // Device object is not kept in any field.
                    myJoyDevice.Acquire();
                }
            }
        }
        #endregion

        /// <summary>
        /// Checks the axes values.
        /// </summary>
        /// <returns></returns>
        private bool CheckAxesValues( )
        {
            // Each flag records that one of the six checked events has already been seen on some
            // axis of any joystick; together they enforce that each is assigned at most once
            // across all devices.
            bool bFound_ail = false;
            bool bFound_ele = false;
            bool bFound_thr = false;
            bool bFound_thr1 = false;
            bool bFound_thr2 = false;
            bool bFound_rud = false;

            bool bOK = true;
            string StrError = "";
            // Becomes the start of the error text: the name of the repeated event is appended,
            // then the translated advice, which gives for example "Event <name> <advice>".
            string strHeadError = "Event ";

            List<Axis> axisList;
            EAxisEvent ax;
            // go through the joystick list
            foreach (Joystick tmpJoy in m_joystickList)
            {
                // go through one joystick's axis list
                axisList = tmpJoy.AxisList;
                // The flags are not reset for each joystick, so an event on one device and the
                // same event on another device counts as a repeat.
                foreach (Axis tmpAx in axisList)
                {
                    ax = tmpAx.AxisEvent;
                    // Events not listed below fall through without being checked, so any number of
                    // axes may carry them.
                    switch (ax)
                    {
                        case EAxisEvent.AXIS_AILERONS_SET:
                            if (bFound_ail == false)
                                bFound_ail = true;
                            else
                            {
                                // The text comes from Axis.AxisEvents at the enum's integer value,
                                // so that table has to be ordered to match EAxisEvent.
                                strHeadError += Axis.AxisEvents[(int)ax] + " ";
                                bOK = false;
                            }
                            break;
                        case EAxisEvent.AXIS_ELEVATOR_SET:
                            if (bFound_ele == false)
                                bFound_ele = true;
                            else
                            {
                                strHeadError += Axis.AxisEvents[(int)ax] + " ";
                                bOK = false;
                            }
                            break;
                        case EAxisEvent.AXIS_THROTTLE_SET:
                            if (bFound_thr == false)
                                bFound_thr = true;
                            else
                            {
                                strHeadError += Axis.AxisEvents[(int)ax] + " ";
                                bOK = false;
                            }
                            break;
                        case EAxisEvent.AXIS_THROTTLE1_SET:
                            if (bFound_thr1 == false)
                                bFound_thr1 = true;
                            else
                            {
                                strHeadError += Axis.AxisEvents[(int)ax] + " ";
                                bOK = false;
                            }
                            break;
                        case EAxisEvent.AXIS_THROTTLE2_SET:
                            if (bFound_thr2 == false)
                                bFound_thr2 = true;
                            else
                            {
                                strHeadError += Axis.AxisEvents[(int)ax] + " ";
                                bOK = false;
                            }
                            break;
                        case EAxisEvent.AXIS_RUDDER_SET:
                            if (bFound_rud == false)
                                bFound_rud = true;
                            else
                            {
                                strHeadError += Axis.AxisEvents[(int)ax] + " ";
                                bOK = false;
                            }
                            break;
                    }
                    // Stops at the first repeat, so only one event name goes into the message.
                    if (bOK == false)
                        break;
                }
                // Leaves the joystick loop as well after showing one message, and false makes
                // SaveIniFile write nothing.
                if (bOK == false)
                {
                    // The advice text is looked up in the current language, so the message follows
                    // the language chosen at run time.
                    StrError = MLTranslateString("id_assigned_incorrectly_please_check_your_settings");
                    strHeadError += StrError;
                    MessageBox.Show(strHeadError, "Error in CheckAxesValues");
                    break;
                }
            }

            return bOK;
        }


        #region ini file support
        /// <summary>
        /// Reads the simulator install folder from the SetupPath value under a fixed HKLM key; a
        /// missing key or value gives the empty string.
        /// </summary>
        private string GetFSXPath()
        {
            string FSXPath = "";

            try
            {
                // Registry.LocalMachine is a static root key, so this null check never reports an
                // error in practice; the real check is on the subkey below.
                RegistryKey key = Registry.LocalMachine;
                if (key == null)
                {
                    MessageBox.Show("not find registry key", "Error in GetFSXPath");
                }
                else
                {
                    const string sRegPath = @"SOFTWARE\Microsoft\microsoft games\flight simulator\10.0";

                    // OpenSubKey opens read-only and returns null when the key is absent, which
                    // leaves FSXPath empty.
                    RegistryKey key2 = Registry.LocalMachine.OpenSubKey(sRegPath);

                    if (key2 != null)
                    {
                        // The cast needs a string value; a value of another type throws
                        // InvalidCastException, which is a SystemException and is caught below.
                        FSXPath = (string)key2.GetValue("SetupPath");
                        key2.Close();
                    }
                }
            }
            catch (SystemException)
            {
            }

            // GetValue returns null when the value name is absent, so this turns it into "" and
            // lets MoveJoyDLLs test with a string compare.
            FSXPath = FSXPath == null ? "" : FSXPath;

            return FSXPath;
        }

        /// <summary>
        /// Same lookup as GetFSXPath, but under a different version key and with the "EXE Path"
        /// value; unlike GetFSXPath it shows message boxes for a missing key and for exceptions.
        /// </summary>
        private string GetFS9Path()
        {
            string FS9Path = "";

            try
            {
                RegistryKey key = Registry.LocalMachine;
                if (key == null)
                {
                    MessageBox.Show("not find registry key", "Error in GetFS9Path");
                }
                else
                {
                    const string sRegPath = @"SOFTWARE\Microsoft\microsoft games\flight simulator\9.0";

                    RegistryKey key2 = Registry.LocalMachine.OpenSubKey(sRegPath);

                    if (key2 == null)
                    {
                        MessageBox.Show("not find flight simulator 9 registry key", "Error in GetFS9Path");
                    }
                    else
                    {

                        // Reads "EXE Path" rather than SetupPath; the subkey is left open here.
                        FS9Path = (string)key2.GetValue("EXE Path");
                    }
                }
            }
            catch (SystemException ex)
            {
                MessageBox.Show("SystemException: " + ex.ToString(), "Error in GetFS9Path");
            }

            FS9Path = FS9Path == null ? "" : FS9Path;

            return FS9Path;
        }

        /// <summary>
        /// Deletes the last slash (\\ or /), if exist.
        /// </summary>
        /// <param name="in_strIn">The in_str in.</param>
        /// <returns></returns>
        private string DeleteLastSlash(string in_strIn )
        {
            // Whitespace is trimmed first, so "C:\Sim\ " becomes "C:\Sim\" and then "C:\Sim".
            string StrRet = in_strIn.Trim();
            int nLen = StrRet.Length;
            if (nLen > 0)
            {
                if (StrRet[nLen - 1] == '/' || StrRet[nLen - 1] == '\\')
                {
                    // Only one trailing separator is removed: "C:\Sim\\" ends up as "C:\Sim\".
                    StrRet = StrRet.Remove(nLen - 1);
                }
            }

            return StrRet;
        }

        /// <summary>
        /// True only when the source is strictly newer; equal times give false. A missing file
        /// contributes 0 ticks to the comparison.
        /// </summary>
        private bool CheckLastWriteTime( string in_strSourceFile, string in_strTargetFile )
        {
            bool bRet = false;
            long ltime1 = 0;
            long ltime2 = 0;

            if (File.Exists(in_strSourceFile))
            {
                ltime1 = File.GetLastWriteTime(in_strSourceFile).Ticks;
            }

            if (File.Exists(in_strTargetFile))
            {
                ltime2 = File.GetLastWriteTime(in_strTargetFile).Ticks;
            }
                
            // Example: source present and target missing gives ltime1 > 0 and ltime2 = 0, so the
            // result is true; both files missing gives 0 versus 0 and false.
            if( ltime1 > ltime2 )
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Replaces the target with the source only when the source is newer, keeping the old
        /// target as "&lt;target&gt;_back"; returns whether a copy took place.
        /// </summary>
        private bool MoveJoyDLLFile(string in_strSourceFile, string in_strTargetFile)
        {
            bool bRet = false;

            bool bMove = CheckLastWriteTime(in_strSourceFile, in_strTargetFile);
            if (bMove)
            {
                // The old backup is deleted first because File.Move throws when its destination
                // already exists; File.Delete on a missing file does not throw.
                File.Delete(in_strTargetFile + "_back");
                // Renaming keeps the current target as the new backup; after this step the target
                // path is empty.
                File.Move(in_strTargetFile, in_strTargetFile + "_back");
                File.Delete(in_strTargetFile);
                // File.Copy without overwrite would throw if the target still existed, which is
                // why the delete has to come before it.
                File.Copy(in_strSourceFile, in_strTargetFile);
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Copies newer panel DLLs from the working directory's resource folder into fixed aircraft
        /// panel folders under the simulator path, then tells the user which groups were updated.
        /// </summary>
        private bool MoveJoyDLLs()
        {
            bool bRet = true;

            string dllFSXHueyPath = "";
            string dllFSXAPath = "";
            string dllFSXPath = "";
            string dllResPath = "";
            string dllResFile = "";
            string dllTargetFile = "";

            bool bMove_HueyFCA = false;
            bool bMove_ASFADEC_A_CFM = false;
            bool bMove_ASFADEC_A_IAE = false;
            bool bMove_ASFADEC_B_CFM = false;
            bool bMove_ASFADEC_B_IAE = false;

            string strInfo = "";

			// An empty path, meaning no registry entry, skips every copy, and no message is shown
			// in that case.
			string StrTmpPath = GetFSXPath();
			if( StrTmpPath != "" ) 
			{
				// The trailing separator is removed so that the "\\Simobjects..." suffixes below
				// do not produce a doubled backslash.
				StrTmpPath = DeleteLastSlash( StrTmpPath );
				if( !Directory.Exists( StrTmpPath ) )
				{
                    MessageBox.Show("not find flight simulator X path", "Error in MoveJoyDLLs");
				}
				else
				{
					dllFSXPath = StrTmpPath;
					// The resource folder depends on the current working directory, not on where
					// the executable is, so starting from another folder finds no resource DLLs
					// and copies nothing.
					dllResPath = Directory.GetCurrentDirectory() + "\\aeroCom\\res\\dlls";

                    // move huey dlls
					dllFSXHueyPath = dllFSXPath + "\\Simobjects\\rotorcraft\\Telrebex_Bell UH1D\\panel"; 
					// Each copy happens only when both the aircraft's panel folder and the
					// resource DLL exist; otherwise that flag stays false.
					if( Directory.Exists( dllFSXHueyPath ) ) 
					{
						dllResFile = dllResPath + "\\HueyX\\HueyFCA.dll";
						if( File.Exists( dllResFile ) ) {
							dllTargetFile = dllFSXHueyPath+"\\HueyFCA.dll";
							bMove_HueyFCA = MoveJoyDLLFile( dllResFile, dllTargetFile );
						}
					}

                    // move airbus dlls
					dllFSXAPath = dllFSXPath + "\\Simobjects\\Airplanes\\Telrebex Airbus X A320 CFM\\Panel"; 
					if( Directory.Exists( dllFSXAPath ) ) 
					{
						// The same ASFADEC.dll resource goes into all four panel folders that
						// follow, and each copy is judged by its own target's write time.
						dllResFile = dllResPath + "\\AirbusX\\ASFADEC.dll";
						if( File.Exists( dllResFile ) ) {
							dllTargetFile = dllFSXAPath+"\\ASFADEC.dll";
							bMove_ASFADEC_A_CFM = MoveJoyDLLFile( dllResFile, dllTargetFile );
						}
					}
					dllFSXAPath = dllFSXPath + "\\Simobjects\\Airplanes\\Telrebex Airbus X A320 IAE\\Panel"; 
					if( Directory.Exists( dllFSXAPath ) ) 
					{
						dllResFile = dllResPath + "\\AirbusX\\ASFADEC.dll";
						if( File.Exists( dllResFile ) ) {
							dllTargetFile = dllFSXAPath+"\\ASFADEC.dll";
							bMove_ASFADEC_A_IAE = MoveJoyDLLFile( dllResFile, dllTargetFile );
						}
					}
					dllFSXAPath = dllFSXPath + "\\Simobjects\\Airplanes\\Telrebex Airbus X A321 CFM\\Panel"; 
					if( Directory.Exists( dllFSXAPath ) ) 
					{
						dllResFile = dllResPath + "\\AirbusX\\ASFADEC.dll";
						if( File.Exists( dllResFile ) ) {
							dllTargetFile = dllFSXAPath+"\\ASFADEC.dll";
							bMove_ASFADEC_B_CFM = MoveJoyDLLFile( dllResFile, dllTargetFile );
						}
					}
					dllFSXAPath = dllFSXPath + "\\Simobjects\\Airplanes\\Telrebex Airbus X A321 IAE\\Panel"; 
					if( Directory.Exists( dllFSXAPath ) ) 
					{
						dllResFile = dllResPath + "\\AirbusX\\ASFADEC.dll";
						if( File.Exists( dllResFile ) ) {
							dllTargetFile = dllFSXAPath+"\\ASFADEC.dll";
							bMove_ASFADEC_B_IAE = MoveJoyDLLFile( dllResFile, dllTargetFile );
						}
					}
				}
			}
            bool bSum = false;

            strInfo = "We will now need to update a few files";
            if (bMove_HueyFCA)
            {
                strInfo += " for Huey X";
                bSum = true;
            }
            // The second group is mentioned only when all four copies happened; if just some of
            // them were updated, that group is not named in the message.
            if (bMove_ASFADEC_A_CFM && bMove_ASFADEC_A_IAE && bMove_ASFADEC_B_CFM && bMove_ASFADEC_B_IAE)
            {
                if (bMove_HueyFCA)
                {
                    strInfo += " and";
                }
                strInfo += " for Airbus";
                bSum = true;
            }

            // With no reported group, no message appears at all, even if some copies took place.
            if (bSum)
            {
                strInfo += ", click Ok to continue.";

                MessageBox.Show(strInfo, "Info");
            }

            return bRet;
        }

        /// <summary>
        /// Saves the ini file.
        /// </summary>
        /// <returns></returns>
		public bool SaveIniFile()
		{
            // Becomes true only after the file has been written and MoveJoyDLLs has returned
            // without an exception.
            bool bRet = false;

            string IniFileName = GetIniFileName();
            if (IniFileName == "") return false;
            
            // Validation runs before the file is opened, so a repeated event leaves the existing
            // ini file unchanged.
            bool bOK = CheckAxesValues();
            if (bOK == false)
                return false;

            try
            {
                // This StreamWriter constructor overwrites any existing file, so only the
                // joysticks attached now are saved and blocks for other devices are lost.
                StreamWriter sw = new StreamWriter(IniFileName);
                foreach (Joystick joy in m_joystickList)
                {
                    // One block per joystick in list order; LoadIniFile expects each block to
                    // start with Name and Guid lines and then the axis lines.
                    string strIniBlock = joy.GetIniBlock();
                    sw.WriteLine(strIniBlock);
                }

                sw.Close();

                // The DLL copy runs only after a successful write and inside the same try, so its
                // file errors are reported as SaveIniFile errors and leave bRet false.
                MoveJoyDLLs();
                
                bRet = true;
            }
            catch (IOException ex)
            {
                MessageBox.Show("IOException: " + ex.ToString(), "Error in SaveIniFile");
            }
            catch (UnauthorizedAccessException ex)
            {
                MessageBox.Show("UnauthorizedAccessException: " + ex.ToString(), "Error in SaveIniFile");
            }

            return bRet;
		}

		/// <summary>
		/// A joystick block header is a trimmed line longer than two characters that starts with
		/// '[' and ends with ']': "[Joy1]" counts, "[]" does not.
		/// </summary>
		private bool CheckNewJoystickBlock( string in_strLine )
		{
            bool bRet = false;
            string strTmp = "";

            strTmp = in_strLine.Trim();
            if (strTmp.Length > 2)
            {
                if (strTmp[0] == '[' && strTmp[strTmp.Length - 1] == ']')
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Same test as CheckNewJoystickBlock but for angle brackets: "&lt;a&gt;" counts,
        /// "&lt;&gt;" does not.
        /// </summary>
        private bool CheckNewAxisBlock( string in_strLine )
        {
            bool bRet = false;
            string strTmp = "";

            strTmp = in_strLine.Trim();
            if (strTmp.Length > 2)
            {
                if (strTmp[0] == '<' && strTmp[strTmp.Length - 1] == '>')
                {
                    bRet = true;
                }
            }

			return bRet;
        }

        /// <summary>
        /// Splits "prop = value" on '=' into trimmed parts; lines with no '=' or with more than
        /// one, such as "a=b=c", return false and leave both refs unchanged.
        /// </summary>
        private bool GetPropVal( string in_line, ref string prop, ref string value )
        {
            bool bRet = false;
            string strCut = "";

            strCut = in_line.Trim();
            string[] strTmps = strCut.Split('=');
            if (strTmps.Length == 2)
            {
                prop = strTmps[0].Trim();
                value = strTmps[1].Trim();
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Consumes exactly one line; the result is empty at end of stream or when that line is not
        /// a "Name" property, for example a block header.
        /// </summary>
        private string ReadJoyName( StreamReader in_sr )
        {
            string StrRet = "";

            // Peek returns -1 at end of stream, which guards ReadLine against returning null into
            // GetPropVal.
            if (in_sr.Peek() == -1) return StrRet;
            string StrLine = in_sr.ReadLine();

            string prop = "";
            string value = "";
            GetPropVal(StrLine, ref prop, ref value);

            if (prop == "Name")
            {
                StrRet = value;
            }

            return StrRet;
        }

        /// <summary>
        /// Like ReadJoyName, this consumes one line and returns its value only when the property is
        /// exactly "Guid".
        /// </summary>
        private string ReadGuid( StreamReader in_sr )
		{
            string StrRet = "";

			if( in_sr.Peek() == -1 ) return StrRet;			
			String StrLine = in_sr.ReadLine();

            string prop = "";
            string value = "";
            GetPropVal(StrLine, ref prop, ref value);

            if (prop == "Guid")
            {
                StrRet = value;
            }
			
			return StrRet;
		}

        /// <summary>
        /// Returns the first attached joystick whose stored GUID equals the given string exactly,
        /// or null when that device is not attached.
        /// </summary>
        private Joystick FindDevice( string in_strGuid )
        {
            Joystick joyRet = null;

            foreach (Joystick joy in m_joystickList)
            {
                if (joy.GUID == in_strGuid)
                {
                    joyRet = joy;
                    break;
                }
            }

            return joyRet;
        }

        /// <summary>
        /// Overloads the XML FindAxis by signature; it scans every axis without stopping, so when
        /// two axes share a name the last one is returned.
        /// </summary>
        private Axis FindAxis(string in_strAxisName, Joystick in_joy)
        {
            Axis axRet = null;

            foreach (Axis ax in in_joy.AxisList)
            {
                if (ax.Name == in_strAxisName)
                {
                    axRet = ax;
                }
            }

            return axRet;
        }

        /// <summary>
        /// Returns the third '_' separated part of a property name: "Ax_0_Name" gives "Name"; a
        /// name with any other number of parts gives "".
        /// </summary>
        private string SplitProp(string in_strProp)
        {
            string strRet = "";
            string strCut = in_strProp.Trim();

            string[] strTmps = strCut.Split('_');
            if (strTmps.Length == 3)
            {
                strRet = strTmps[2].Trim();
            }

            return strRet;
        }

        /// <summary>
        /// Reads axis lines for one joystick until the next "[...]" header, which is consumed here,
        /// or until the end of the stream.
        /// </summary>
        private void ReadAndSetJoyValues(StreamReader in_sr, Joystick in_joy)
        {
            try
            {
                while (in_sr.Peek() != -1)
                {
                    string StrLine = in_sr.ReadLine();
                    // Returning on the header means the next ReadJoyName call in LoadIniFile
                    // starts at the line after it, which is the next block's Name line.
                    if (CheckNewJoystickBlock(StrLine))
                    {
                        return;
                    }

                    string prop = "";
                    string value = "";
                    bool bVal = GetPropVal(StrLine, ref prop, ref value);
                    if (bVal)
                    {
                        // Only lines whose property ends in _Name start an axis; Event or Reverse
                        // lines met here, for example after an unknown axis name, do not start one
                        // and are skipped.
                        string strCheck = SplitProp(prop);
                        if (strCheck == "Name")
                        {
                            // The value is an axis name and has to match an axis created by
                            // FindJoysticks; names missing from the current list are ignored.
                            Axis ax = FindAxis(value, in_joy);
                            if (ax != null)
                            {
                                // The Name line is assumed to be followed directly by Event and
                                // then Reverse; the two following lines are read whatever they
                                // hold.
                                if (in_sr.Peek() != -1)
                                {
                                    StrLine = in_sr.ReadLine();
                                    bVal = GetPropVal(StrLine, ref prop, ref value);
                                    if (bVal)
                                    {
                                        strCheck = SplitProp(prop);
                                        if (strCheck == "Event")
                                        {
                                            // The Reverse line is still read when the second line
                                            // was not an Event property.
                                            ax.AxisEvent = Axis.ConvertStrToEv(value) ;
                                        }

                                        if (in_sr.Peek() != -1)
                                        {
                                            StrLine = in_sr.ReadLine();
                                            bVal = GetPropVal(StrLine, ref prop, ref value);
                                            if (bVal)
                                            {
                                                strCheck = SplitProp(prop);
                                                if (strCheck == "Reverse")
                                                {
                                                    // Only the integer 1 sets reverse; any other integer
                                                    // clears it, and text that Convert.ToInt32 cannot
                                                    // parse throws an exception this method does not
                                                    // catch.
                                                    ax.IsReverse = Convert.ToInt32(value) == 1 ? true : false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }   
                }
            }
            catch (IOException ex)
            {
                MessageBox.Show("IOException: " + ex.ToString(), "Error in ReadAndSetJoyValues");
            }
        }

        /// <summary>
        /// Matches saved blocks to attached joysticks by GUID and applies their axis events and
        /// reverse flags; blocks for devices not attached are skipped line by line.
        /// </summary>
        public bool LoadIniFile()
        {
            bool bRet = false;

            string IniFileName = GetIniFileName();
            // With no ini file, the defaults from FindJoysticks stay in place.
            if (File.Exists(IniFileName))
            {
                StreamReader sr = new StreamReader(IniFileName);

                try
                {
                    while (sr.Peek() != -1)
                    {
                        // On a line that is not a Name property, for example a header or an axis
                        // line of a skipped block, an empty name comes back, so the loop moves on
                        // one line at a time until the next Name line.
                        string strName = ReadJoyName(sr);
                        if (strName != "")
                        {
                            // joy is used, read guid
                            string strGuid = ReadGuid(sr);
                            // A missing Guid line after Name skips the block; that line has been
                            // consumed either way.
                            if (strGuid != "")
                            {
                                // find right device
                                Joystick joy = FindDevice(strGuid);
                                // When the device is not found, the block's axis and header lines
                                // are handled by the outer loop and ignored until the next Name
                                // line.
                                if (joy != null)
                                {
                                    // read all axis names and set axis values
									ReadAndSetJoyValues(sr, joy);
								}
							}
						}
					}

					sr.Close();
				}
                catch (IOException ex)
                {
                    MessageBox.Show("IOException: " + ex.ToString(), "Error in LoadIniFile");
                }
			}

			return bRet;
		}
		#endregion
        #endregion


        #region aeroLang
        /// <summary>
        /// Multi Language - Translate string to "actual" language.
        /// </summary>
        /// <param name="in_strID">The ID of string.</param>
        /// <returns></returns>
        private string MLTranslateString(string in_strID)
        {
            string strRet;

            // Looks the ID up under the "MP" key in the current language; the result depends on
            // what the provider returns for IDs it does not have.
            strRet = MultiLanguageProvider.Instance.GetValue("MP", in_strID);

            return strRet;
        }
        #endregion
    }
}
