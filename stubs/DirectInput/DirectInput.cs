/*
 * Stand-in for Managed DirectX's DirectInput, which no registry serves: no device is driven.
 * Manager.GetDevices reports the game controllers listed in DirectInputDevices.txt beside the
 * exe, one "product name;instance guid" a line; no file or an empty one means no controller.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.DirectX.DirectInput
{
    public enum DeviceClass { GameControl }

    public enum EnumDevicesFlags { AttachedOnly }

    public class DeviceInstance
    {
        public string ProductName;
        public Guid InstanceGuid;
    }

    public class DeviceList
    {
        private readonly List<DeviceInstance> m_devices;
        private int m_nPos = -1;

        public DeviceList(List<DeviceInstance> in_devices)
        {
            m_devices = in_devices;
        }

        public int Count { get { return m_devices.Count; } }

        public bool MoveNext()
        {
            m_nPos++;
            return m_nPos < m_devices.Count;
        }

        public object Current { get { return m_devices[m_nPos]; } }
    }

    public static class Manager
    {
        public static string DeviceListFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DirectInputDevices.txt");

        public static List<DeviceInstance> ReadDevices()
        {
            List<DeviceInstance> devices = new List<DeviceInstance>();
            if (File.Exists(DeviceListFile))
            {
                foreach (string line in File.ReadAllLines(DeviceListFile))
                {
                    string[] parts = line.Split(';');
                    if (parts.Length >= 2)
                    {
                        devices.Add(new DeviceInstance { ProductName = parts[0], InstanceGuid = new Guid(parts[1].Trim()) });
                    }
                }
            }
            return devices;
        }

        public static DeviceList GetDevices(DeviceClass in_class, EnumDevicesFlags in_flags)
        {
            return new DeviceList(ReadDevices());
        }
    }

    public class Device
    {
        public DeviceInstance DeviceInformation;

        public Device(Guid in_guid)
        {
            DeviceInformation = Manager.ReadDevices().Find(d => d.InstanceGuid == in_guid);
            if (DeviceInformation == null)
            {
                throw new ArgumentException("device not attached: " + in_guid);
            }
        }

        /// <summary>
        /// Empty here, so it never fails; in Managed DirectX, Acquire obtains input access to the
        /// device.
        /// </summary>
        public void Acquire()
        {
        }
    }
}
