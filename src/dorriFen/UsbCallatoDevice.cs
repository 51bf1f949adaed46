using System;
using System.IO;
using System.Linq;
using HidSharp;

namespace usbGenericHidCommunications
{
    /// <summary>
    /// The application's HID portal to one family of Callato devices (same VID, a list of PIDs).
    /// Reports are 65 bytes: [0] report ID (always 0), [1..2] command little-endian, [3..] parameters.
    /// The report stream is the opened HidSharp stream, or any Stream handed in through Attach.
    /// </summary>
    public class usbCallatoDevice
    {
        /// <summary>Report buffers; the same arrays for the object's life (Downloader caches them).</summary>
        public byte[] inputBuffer = new byte[65];
        public byte[] outputBuffer = new byte[65];

        private readonly int vendorId;
        private readonly int[] productIds;
        private Stream reportStream;

        /// <summary>PID and path of the attached device (0 and null when none).</summary>
        public int productId { get; private set; }
        public string devicePath { get; private set; }

        /// <summary>Raised when a device with one of our PIDs arrives or leaves.</summary>
        public event EventHandler usbEvent;

        public usbCallatoDevice(int vid, int[] pids)
        {
            vendorId = vid;
            productIds = pids;
            try
            {
                DeviceList.Local.Changed += (s, e) => findTargetDevice();
            }
            catch (Exception)
            {
                // No HID backend on this machine: the device can only be attached by hand.
            }
        }

        public bool isDeviceAttached
        {
            get { return reportStream != null; }
        }

        /// <summary>
        /// Looks for a device with our VID and one of our PIDs, opens the first one found, and
        /// detaches when the open device has gone.
        /// </summary>
        public void findTargetDevice()
        {
            try
            {
                HidDevice device = DeviceList.Local.GetHidDevices(vendorId)
                    .FirstOrDefault(d => productIds.Contains(d.ProductID));
                if (device == null)
                {
                    if (isDeviceAttached && devicePath != null && reportStream is HidStream)
                        Detach();
                    return;
                }
                if (isDeviceAttached && device.DevicePath == devicePath)
                    return;
                HidStream stream;
                if (device.TryOpen(out stream))
                    Attach(stream, device.ProductID, device.DevicePath);
            }
            catch (Exception)
            {
                // Enumeration failed: keep the current state.
            }
        }

        /// <summary>Uses the given report stream as the device and tells the listeners.</summary>
        public void Attach(Stream stream, int pid, string path)
        {
            reportStream = stream;
            productId = pid;
            devicePath = path;
            usbEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Detach()
        {
            Stream stream = reportStream;
            reportStream = null;
            productId = 0;
            devicePath = null;
            stream?.Dispose();
            usbEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Sends outputBuffer as one report.</summary>
        public bool HidSingleWrite()
        {
            Stream stream = reportStream;
            if (stream == null)
                return false;
            try
            {
                outputBuffer[0] = 0;
                stream.Write(outputBuffer, 0, outputBuffer.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Reads one report into inputBuffer; false on time-out or error.</summary>
        public bool HidSingleRead()
        {
            Stream stream = reportStream;
            if (stream == null)
                return false;
            try
            {
                return stream.Read(inputBuffer, 0, inputBuffer.Length) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes cmd into [1..2] of outputBuffer, sends it, waits up to timeoutMs for the reply
        /// and returns the reply code from [1..2] of inputBuffer (0 when nothing came back).
        /// </summary>
        public uint HidUniversalCommand(uint cmd, uint timeoutMs)
        {
            Stream stream = reportStream;
            if (stream == null)
                return 0;
            outputBuffer[1] = (byte)(cmd & 0xff);
            outputBuffer[2] = (byte)((cmd >> 8) & 0xff);
            if (!HidSingleWrite())
                return 0;
            try
            {
                stream.ReadTimeout = (int)timeoutMs;
            }
            catch (InvalidOperationException)
            {
            }
            if (!HidSingleRead())
                return 0;
            return (uint)(inputBuffer[1] | (inputBuffer[2] << 8));
        }
    }
}
