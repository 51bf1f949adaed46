using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace USBLibrary
{
    /// <summary>
    /// The kernel32 call that opens a HID device path for the bootloader's own report I/O.
    /// </summary>
    internal static class Win32
    {
        public const uint FILE_GENERIC_READ = 0x00120089;
        public const uint FILE_GENERIC_WRITE = 0x00120116;
        public const uint FILE_SHARE_READ = 0x00000001;
        public const uint FILE_SHARE_WRITE = 0x00000002;
        public const uint OPEN_EXISTING = 3;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);
    }
}
