// Stand-in for the Windows-only USBClassLibrary (a device): the USB devices present are read from a folder laid
// out like Linux's /sys/bus/usb/devices (a subfolder per device holding idVendor and idProduct as hex text),
// or from the folder that the environment variable USB_DEVICES_DIR names. A Windows Forms timer compares the
// list about once a second and raises USBDeviceAttached / USBDeviceRemoved, in place of WM_DEVICECHANGE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace USBClassLibrary
{
    public class USBClass
    {
        public class DeviceProperties
        {
            public uint VID;
            public uint PID;
        }

        public class USBDeviceEventArgs : EventArgs
        {
        }

        public delegate void USBDeviceEventHandler(object sender, USBDeviceEventArgs e);

        public event USBDeviceEventHandler USBDeviceAttached;
        public event USBDeviceEventHandler USBDeviceRemoved;

        private Timer timer;
        private List<string> present;

        public bool RegisterForDeviceChange(bool register, IntPtr windowHandle)
        {
            if (!register)
            {
                timer?.Stop();
                return true;
            }
            present = ListDevices().Select(d => d.Key).ToList();
            timer = new Timer { Interval = 1000 };
            timer.Tick += (sender, e) => CompareDevices(windowHandle);
            timer.Start();
            return true;
        }

        /// <summary>Device changes come from the timer here, so no window message is handled.</summary>
        public void ProcessWindowsMessage(int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
        }

        public static bool GetUSBDevice(uint vid, uint pid, ref List<DeviceProperties> list, bool getCOMPort, uint? mi = null)
        {
            list.Clear();
            list.AddRange(ListDevices().Select(d => d.Value).Where(d => d.VID == vid && d.PID == pid));
            return list.Count > 0;
        }

        private void CompareDevices(IntPtr windowHandle)
        {
            // Device changes are told to the registered window: once it is destroyed, nothing more is raised.
            if (Control.FromHandle(windowHandle) == null)
            {
                timer.Stop();
                return;
            }
            List<string> now = ListDevices().Select(d => d.Key).ToList();
            bool attached = now.Except(present).Any();
            bool removed = present.Except(now).Any();
            // Set before the handlers run: they may show modal dialogs, inside which this timer ticks again.
            present = now;
            if (attached)
            {
                USBDeviceAttached?.Invoke(this, new USBDeviceEventArgs());
            }
            if (removed)
            {
                USBDeviceRemoved?.Invoke(this, new USBDeviceEventArgs());
            }
        }

        private static Dictionary<string, DeviceProperties> ListDevices()
        {
            string root = Environment.GetEnvironmentVariable("USB_DEVICES_DIR") ?? "/sys/bus/usb/devices";
            var devices = new Dictionary<string, DeviceProperties>();
            if (!Directory.Exists(root))
            {
                return devices;
            }
            foreach (string dir in Directory.GetDirectories(root))
            {
                string vid = Path.Combine(dir, "idVendor"), pid = Path.Combine(dir, "idProduct");
                if (File.Exists(vid) && File.Exists(pid))
                {
                    var device = new DeviceProperties { VID = Convert.ToUInt32(File.ReadAllText(vid).Trim(), 16), PID = Convert.ToUInt32(File.ReadAllText(pid).Trim(), 16) };
                    devices[dir + ":" + device.VID + ":" + device.PID] = device;
                }
            }
            return devices;
        }
    }
}
