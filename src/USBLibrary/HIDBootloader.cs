/*
 * Drives a USB HID bootloader by exchanging fixed 65-byte reports built from packed structs: it
 * loads image bytes from text record files or raw binaries into in-memory buffers, then runs each
 * device operation on a background thread of its own. A query, started by DeviceAttached, has to
 * succeed first, because it fills the packet size, bytes per address and memory regions that the
 * program, verify, serial-memory and FPGA threads use to size and place their packets. Each worker
 * thread opens its own handle to the device path, pairs every write with a read, and closes the
 * handle in its finally block. Callers start an operation through a public method, then poll the
 * matching result field, State and _progressStatus; a thread sets its result to a failure code or
 * SUCCESS and _progressStatus to 100 when it stops.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using USBLibrary;

namespace USBLibrary
{
    public class HIDBootloader
    {
        // Constants 
        public const byte MAX_DATA_REGIONS = 6;
        /// <summary>
        /// One HID report: the leading WindowsReserved byte, always sent as 0 in the report ID slot
        /// that Windows HID transfers expect, followed by 64 payload bytes. The packet structs are
        /// padded to this size, and the threads request exactly this many bytes on each Write and
        /// Read.
        /// </summary>
        public const byte RAW_PACKET_SIZE = 65;

        // MCS file type constants
        public const byte MCS_FILE_EXTENDED_LINEAR_ADDRESS = 4;
        public const byte MCS_FILE_EOF = 1;
        public const byte MCS_FILE_DATA = 0;

        // Memory page size
        public const UInt16 PAGE_SIZE = 256;

        /// <summary>
        /// Codes written into the Command byte of outgoing packets; the worker threads choose among
        /// PROGRAM_START, PROGRAM_DEVICE, PROGRAM_COMPLETE, GET_DATA, WRITE_SMEM, WRITE_SERNUM and
        /// the four FPGA codes, and the query sends the same value as QUERY_DEVICE through its own
        /// constant.
        /// </summary>
        public enum BootloaderCommands: byte
        {
            QUERY_DEVICE = 0x02,
            UNLOCK_CONFIG = 0x03,
            ERASE_DEVICE = 0x04,
            PROGRAM_DEVICE = 0x05,
            PROGRAM_COMPLETE = 0x06,
            GET_DATA = 0x07,
            RESET_DEVICE = 0x08,
            WRITE_SMEM = 0x09,
            READ_SMEM = 0x0A,
            WRITE_FPGAMEM = 0x0B,
            VERIFY_FPGAMEM = 0x0C,
            READ_FPGAMEM = 0x0D,
            COMPLETE_FPGAMEM = 0x0E,
            PROGRAM_START = 0x0F,
            WRITE_SERNUM = 0x10
        };
        /// <summary>
        /// State is set by the public start methods: QUERY by DeviceAttached, PROGRAM by
        /// ProgramARM, WRITE_SMEM and WRITE_SERIALNUMBER by the two serial-memory methods, and
        /// WRITE_FPGAMEM by both FPGA methods.
        /// </summary>
        public enum EnumBootloaderStates : byte
        {
            IDLE = 0xFF,
            QUERY = 0x00,
            PROGRAM = 0x01,
            ERASE = 0x02,
            VERIFY = 0x03,
            READ = 0x04,
            UNLOCK_CONFIG = 0x05,
            RESET = 0x06,
            WRITE_SMEM = 0x07,
            WRITE_FPGAMEM = 0x08,
            WRITE_SERIALNUMBER = 0x09
        };

        /// <summary>
        /// The family code in byte 3 of the query reply; QueryThreadStart turns it into
        /// _bytesPerAddress (codes 1 and 3 give 1, code 2 gives 2, code 4 gives 4).
        /// </summary>
        public enum EnumDeviceFamily : byte
        {
            PIC18 = 0x01,
            PIC24 = 0x02,
            PIC32 = 0x03,
            ARM = 0x04,
        };

        /// <summary>
        /// The query thread itself only ever finishes with SUCCESS or WRITE_FILE_FAILED; RUNNING is
        /// stored by DeviceAttached before the thread starts.
        /// </summary>
        public enum EnumQueryResults : byte
        {
            IDLE = 0xFF,
            RUNNING = 0x00,
            SUCCESS = 0x01,
            WRITE_FILE_FAILED = 0x02,
            READ_FILE_FAILED = 0x03,
            MALLOC_FAILED = 0x04,
        };

        public enum EnumUnlockConfigResults : byte
        {
            IDLE = 0xFF,
            RUNNING = 0x00,
            SUCCESS = 0x01,
            FAILURE = 0x02,
        };

        public enum EnumEraseResults : byte
        {
            IDLE = 0xFF,
            RUNNING = 0x00,
            SUCCESS = 0x01,
            WRITE_FILE_FAILED = 0x02,
            READ_FILE_FAILED = 0x03,
            VERIFY_FAILURE = 0x04,
            POST_QUERY_FAILURE = 0x05,
            POST_QUERY_RUNNING = 0x06,
            POST_QUERY_SUCCESS = 0x07,
        };

        /// <summary>
        /// ProgramARM and its thread report RUNNING while sending, then SUCCESS or
        /// WRITE_FILE_FAILED; ProgramARM also reports SUCCESS at once when there is nothing to
        /// send.
        /// </summary>
        public enum EnumProgrammingResults : byte
        {
            IDLE = 0xFF,
            RUNNING = 0x00,
            SUCCESS = 0x01,
            WRITE_FILE_FAILED = 0x02,
            READ_FILE_FAILED = 0x03,
            RUNNING_ERASE = 0x05,
            RUNNING_PROGRAM = 0x06,
        };

        /// <summary>
        /// The verify thread stops with MISMATCH_FAILURE at the first differing byte it does not
        /// ignore, and with WRITE_FILE_FAILED when opening the device fails or any exception
        /// occurs.
        /// </summary>
        public enum EnumVerifyResults : byte
        {
            IDLE = 0xFF,
            RUNNING = 0x00,
            SUCCESS = 0x01,
            WRITE_FILE_FAILED = 0x02,
            READ_FILE_FAILED = 0x03,
            MISMATCH_FAILURE = 0x04,
        };

        /// <summary>
        /// END (0xFF) marks the end of the region list in a query reply; CONFIG regions are skipped
        /// by the verify thread.
        /// </summary>
        public enum EnumMemoryRegionType : byte
        {
            PROGRAM_MEM = 0x01,
            EEDATA = 0x02,
            CONFIG = 0x03,
            END = 0xFF,
        };

        public enum EnumReadResults : byte
        {
            IDLE = 0xFF,
            RUNNING = 0x00,
            SUCCESS = 0x01,
            READ_FILE_FAILED = 0x02,
            WRITE_FILE_FAILED = 0x03,
        };

        public enum EnumResetResults : byte
        {
            IDLE = 0xFF,
            RUNNING = 0x00,
            SUCCESS = 0x01,
            WRITE_FILE_FAILED = 0x02
        }

        /// <summary>
        /// Shared by the serial-memory thread and both FPGA threads; MISMATCH_FAILURE means a reply
        /// did not match the bytes that were sent or loaded.
        /// </summary>
        public enum EnumSMemResults : byte
        {
            IDLE = 0xFF,
            RUNNING = 0x00,
            SUCCESS = 0x01,
            WRITE_FILE_FAILED = 0x02,
            READ_FILE_FAILED = 0x03,
            MALLOC_FAILED = 0x04,
            MISMATCH_FAILURE = 0x05,
        };

        // Structures

        // Commands
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = RAW_PACKET_SIZE)]
        public struct GenericCommand
        {
            /// <summary>
            /// The StructLayout Size pads this two-byte header to a full 65-byte report, so the
            /// query request goes out as one complete report.
            /// </summary>
            public byte WindowsReserved;
            public byte Command;
        };

        // Query
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MemoryRegion
        {
            /// <summary>
            /// Packed to 9 bytes (type, address, size), so six regions fit in the query reply
            /// starting at byte 4. Address and Size count device addresses, not bytes, which is why
            /// InitializeMemoryData multiplies Size by _bytesPerAddress and the verify thread steps
            /// by _bytesPerPacket / _bytesPerAddress.
            /// </summary>
            public EnumMemoryRegionType Type;
            public UInt32 Address;
            public UInt32 Size;
        };

        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = RAW_PACKET_SIZE)]
        public struct QueryResults
        {
            /// <summary>
            /// Byte layout of the query reply: 0 reserved, 1 command, 2 packet size, 3 family code,
            /// then up to six 9-byte regions from byte 4. QueryThreadStart reads the version and
            /// identity fields after the region list by index into the raw buffer, not through this
            /// struct.
            /// </summary>
            public byte WindowsReserved;
            public byte Command;
            public byte BytesPerPacket;
            public byte DeviceFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DATA_REGIONS)]
            public MemoryRegion[] MemoryRegions;
        };

        // Program/Verify
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = RAW_PACKET_SIZE)]
        public struct ProgramDevice
        {
            /// <summary>
            /// Seven header bytes (reserved, command, a 4-byte address in host byte order, count)
            /// plus 58 data bytes come to exactly 65. BytesPerPacket tells the receiver how many of
            /// the leading Data bytes belong to this packet.
            /// </summary>
            public byte WindowsReserved;
            public byte Command;
            public UInt32 Address;
            public byte BytesPerPacket;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 58)]
            public byte[] Data;
        };

        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = RAW_PACKET_SIZE)]
        public struct GetData
        {
            /// <summary>
            /// The same header as ProgramDevice without a data field; it carries GET_DATA,
            /// VERIFY_FPGAMEM and READ_FPGAMEM requests.
            /// </summary>
            public byte WindowsReserved;
            public byte Command;
            public UInt32 Address;
            public byte BytesPerPacket;
        };

        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = RAW_PACKET_SIZE)]
        public struct GetDataResults
        {
            /// <summary>
            /// The reply layout decoded by every worker thread. The verify thread takes its bytes
            /// from the end of Data, while the serial-memory and FPGA threads take them from index
            /// 0.
            /// </summary>
            public byte WindowsReserved;
            public byte Command;
            public UInt32 Address;
            public byte BytesPerPacket;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 58)]
            public byte[] Data;
        };

        /// <summary>
        /// Lookup table for the path constructor: the first entry whose VidPid text occurs in the
        /// device path becomes _device. ProductID is also tested in QueryThreadStart and
        /// SMemThreadStart; every entry except the first one switches on the longer query layout
        /// and the start packet.
        /// </summary>
        public static USBProduct[] Products = new USBProduct[] {
            new USBProduct(USBProductID.UNK, "vid_xxxx&pid_xxxx", "Unknown", "Unknown"),
            new USBProduct(USBProductID.TX_10W_ARMBoot, "vid_1e84&pid_0a01", "Loc-10Tx Mark 4", "Loc3-10-K01"),
            new USBProduct(USBProductID.TX_5W_ARMBoot, "vid_1e84&pid_0a02", "Loc-5Tx Mark 4", "Loc3-5-J01"),
            new USBProduct(USBProductID.TX_10W_ARMBootDual, "vid_1e84&pid_0a03", "Loc-10Tx Dual o/p", "Loc3-10D-K01"),
            new USBProduct(USBProductID.TX_5W_ARMBootDual, "vid_1e84&pid_0a04", "Loc-5Tx Dual o/p", "Loc3-5D-J01"),
            new USBProduct(USBProductID.TX_25W_ARMBoot, "vid_1e84&pid_0a05", "Loc-25Tx Mark 4", "Loc3-25-M01"),
            new USBProduct(USBProductID.TX_5W_ARMBootM5, "vid_1e84&pid_0a06", "Loc-5Tx Mark 5", "Loc3-5M5-J01"),
            new USBProduct(USBProductID.TX_10W_ARMBootM5, "vid_1e84&pid_0a07", "Loc-10Tx Mark 5", "Loc3-10M5-K01"), };

        /// <summary>
        /// Set by either constructor; when no table entry matches the path, it keeps its default
        /// value.
        /// </summary>
        public USBProduct _device;                                              // Current device attached

        // Dynamic variables
        private String _devicePath = "";                                        // Device attached path
        /// <summary>
        /// Both constructors store these lengths, but the worker threads size every transfer with
        /// RAW_PACKET_SIZE.
        /// </summary>
        private Int16 _inputReportLength;
        private Int16 _outputReportLength;
        bool _deviceAttached = false;
        // 
        // Threads
        //
        private Thread _threadProgram = null;
        /// <summary>
        /// Each thread field keeps one operation from being started twice. WriteSMem and
        /// WriteSerialNumber share _threadSMem, and WriteFPGAMem and ReadFPGAMem share
        /// _threadFPGAMem. Different operations are not kept apart and can run at the same time,
        /// each on its own handle.
        /// </summary>
        private Thread _threadQuery = null;
        private Thread _threadVerify = null;
        private Thread _threadSMem = null;
        private Thread _threadFPGAMem = null;

        //
        // Thread results
        //
        public EnumQueryResults QueryThreadResults;
        /// <summary>
        /// Written by the worker threads and polled by callers on other threads with no lock, so a
        /// caller sees whichever value was stored last.
        /// </summary>
        public EnumProgrammingResults ProgramThreadResults;
        public EnumVerifyResults VerifyThreadResults;
        public EnumSMemResults SMemThreadResults;
        public EnumSMemResults FPGAMemThreadResults;

        //  
        // Query results - Device variables
        //
        private byte _memoryRegionsDetected = 0;
        /// <summary>
        /// Both come from the query reply and stay 0 until a query succeeds. The program and FPGA
        /// write threads divide by _bytesPerPacket before sending any data, so without a successful
        /// query they end in their catch with WRITE_FILE_FAILED.
        /// </summary>
        private byte _bytesPerAddress = 0;
        private byte _bytesPerPacket = 0;

        // Serial memory region
        private byte[] _serialMemoryData;

        /// <summary>
        /// Only the first _memoryRegionsDetected entries are meaningful; a later query with fewer
        /// regions leaves older values in the remaining slots.
        /// </summary>
        private MemoryRegion[] _memoryRegions = new MemoryRegion[MAX_DATA_REGIONS];                // Detected device Memory regions 

        // Data
        private byte[][] _memoryData = new byte[MAX_DATA_REGIONS][];                               // Data loaded from hex file

        // FPGA Memory
        private List<byte> _fpgaMemoryData = new List<byte>();
        /// <summary>
        /// Base address for the FPGA write thread's page addresses and for the read thread's
        /// request addresses; it is assigned only in OpenMcsFile.
        /// </summary>
        private UInt32 _fpgaStartAddress = 0;
        //
        // ARM Flash data
        //
        private List<byte> _armFlashData = new List<byte>();

        //
        // Encodes the serial number
        //
        private byte[] _serialNumber = new byte[12];
        /// <summary>
        /// Both arrays are filled directly from the query reply when the bootloader version is 0x11
        /// or above; 12 and 22 are the byte counts copied there.
        /// </summary>
        private byte[] _configName = new byte[22];

        /// <summary>
        /// Mirrors _deviceAttached; the setter lets a caller change the flag directly without going
        /// through DeviceAttached or DeviceRemoved.
        /// </summary>
        public bool DeviceState
        {
            get { return _deviceAttached; }
            set { _deviceAttached = value; }
        }

        public String DevicePath
        {
            get { return _devicePath; }
        }
        public ushort BootloaderVersion { get; set; }
        public byte SWMajor { get; set; }
        public byte SWMinor { get; set; }
        public byte SWRevision { get; set; }
        public byte SWTest { get; set; }
        /// <summary>
        /// SWTest is shown as a character in front of the numbers, and the revision appears only
        /// when it is nonzero, padded to two digits: test 84, major 1, minor 2, revision 3 gives
        /// "T1.2.03", and with revision 0 it gives "T1.2".
        /// </summary>
        public string SWVersion
        {
            get
            {
                if (SWRevision != 0)
                    return string.Format("{0}{1}.{2}.{3:D2}", Convert.ToChar(SWTest), SWMajor, SWMinor, SWRevision);
                else
                    return string.Format("{0}{1}.{2}", Convert.ToChar(SWTest), SWMajor, SWMinor);
            }
        }

        public string SerialNumber
        {
            get
            {
                // Counts leading bytes in the range 0x30 to 0x7F and stops at the first byte
                // outside it, so the space padding written by the setter ends the string. A stored
                // "AB-12" reads back as "AB", because '-' is below 0x30.
                int length = 0;
                for (int i = 0; i < _serialNumber.Length; i++)
                {
                    if (_serialNumber[i] >= 0x80 || _serialNumber[i] < 0x30)
                        break;
                    length++;
                }
                return System.Text.Encoding.ASCII.GetString(_serialNumber, 0, length);
            }
            set
            {
                // Pads all 12 bytes with spaces, then copies at most 12 ASCII characters over
                // them. Setting "AB12" stores 'A','B','1','2' plus eight spaces, which the getter
                // reads back as "AB12"; null or empty leaves only spaces, which read back as "".
                for (var i = 0; i < _serialNumber.Length; i++)
                    _serialNumber[i] = (byte)' ';
                if (!string.IsNullOrEmpty(value))
                {
                    var numChars = Math.Min(value.Length, 12);
                    System.Text.Encoding.ASCII.GetBytes(value, 0, numChars, _serialNumber, 0);
                }
            }
        }

        public string ConfigurationName
        {
            get
            {
                // The name ends at the first zero byte, or runs the full 22 bytes if there is
                // none, and surrounding whitespace is trimmed. Setting _configName[0] to 0, as the
                // query does on older bootloaders, makes it read as empty.
                var index = Array.IndexOf(_configName, (byte)0);
                index = index >= 0 ? index : _configName.Length;
                return System.Text.Encoding.ASCII.GetString(_configName, 0, index).Trim();
            }
        }

        public int FPGADataLength
        {
            get
            {
                return _fpgaMemoryData.Count;
            }
        }

        public int ARMFlashDataLength
        {
            get
            {
                return _armFlashData.Count;
            }
        }
        public int BytePerPacket
        {
            get
            {
                return _bytesPerPacket;
            }
        }

        /// <summary>
        /// The threads never change State, so after an operation ends it still names that
        /// operation. SMemThreadStart reads it after its start packet to choose between
        /// WRITE_SERNUM and WRITE_SMEM, so it has to be set before the thread starts.
        /// </summary>
        public EnumBootloaderStates State = EnumBootloaderStates.IDLE;


        // Progress bar status
        public Int32 _progressStatus = 0;

        // Debug
        // Enable/disable debug window output
        public bool _enablePrint = false;


        /// <summary>
        /// Constructor - Determines the product based on the device path.
        /// </summary>
        /// <param name="DevicePath">The complete device path.</param>
        public HIDBootloader(String DevicePath)
        {
            // Picks the first Products entry whose VidPid occurs in the path. IndexOf here is
            // case-sensitive and the test is > 0, so a match at the very start of the path is not
            // accepted.
            foreach (USBProduct Product in Products)
            {
                if (DevicePath.IndexOf(Product.VidPid) > 0) // Only path has been determined so far
                {
                    _device = Product;
                    break;
                }
            }

            _devicePath = DevicePath;
            // This constructor assumes 65-byte reports in both directions; the other constructor
            // takes the product and both lengths from the caller.
            _inputReportLength = RAW_PACKET_SIZE;
            _outputReportLength = RAW_PACKET_SIZE;
        }
        /// <summary>
        /// Skips the table lookup: the caller supplies the product record directly.
        /// </summary>
        public HIDBootloader(USBProduct device, String DevicePath, Int16 InputReportLength, Int16 OutputReportLength)
        {
            _device = device;
            _devicePath = DevicePath;
            _inputReportLength = InputReportLength;
            _outputReportLength = OutputReportLength;
        }


        // Helper methods
        private UInt32 StringToHex(string s)
        {
            // Parses hex text starting from the rightmost character, multiplying the digit weight
            // by 16 at each step: "1F" gives 15*1 + 1*16 = 31. Characters outside 0-9, A-F and a-f
            // are not rejected and add their value minus '0' instead. An empty string gives 0, and
            // past eight digits the weight wraps in unchecked UInt32 arithmetic.
            UInt32 result = 0;
            UInt32 digit = 1;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[s.Length - 1 - i];
                if (c >= 'A' && c <= 'F')
                {
                    c = (char)(10 + (c - 'A'));
                }
                else if (c >= 'a' && c <= 'f')
                {
                    c = (char)(10 + (c - 'a'));
                }
                else
                {
                    c = (char)(c - '0');
                }
                result += (UInt32)c * digit;
                digit *= 16;
            }
            return result;
        }

        private string HexToString(UInt32 input, byte bytes)
        {
            // Builds an eight-digit, zero-filled, upper-case hex field right-aligned in
            // result[0..7] and returns its last bytes*2 characters: 0x1A2B with bytes 2 gives
            // "1A2B", and with bytes 1 gives "2B". bytes has to be 1 to 4, since larger values
            // index below zero.
            char[] result = new char[9];
            byte temp;
            for (byte i = 0; i < 9; i++)
            {
                result[i] = '0';
            }

            for (byte j = 0; j < bytes * 2; j++)
            {
                temp = (byte)(input & 0xF);
                if (temp <= 9)
                {
                    result[7 - j] = (char)(temp + '0');
                }
                else
                {
                    result[7 - j] = (char)(temp + 'A' - 10);
                }
                input >>= 4;
            }
            result[8] = '\0';
            string output = new string(result);
            return output.Substring(8 - bytes * 2, bytes * 2);
        }

        private byte[] StructureToByteArray(object obj)
        {
            // Goes through unmanaged memory to get the marshalled form. Marshal.SizeOf respects
            // the StructLayout Size, so each packet struct comes out as exactly 65 bytes, ready
            // for a single Write.
            int len = Marshal.SizeOf(obj);
            byte[] arr = new byte[len];
            IntPtr ptr = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(obj, ptr, true);
            Marshal.Copy(ptr, arr, 0, len);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        private object ByteArrayToStructure(byte[] bytearray, Type type)
        {
            // Pins the array so the garbage collector cannot move it while PtrToStructure reads
            // from its address. The array has to hold at least Marshal.SizeOf(type) bytes, which
            // the 65-byte reply buffers do for the 65-byte structs.
            GCHandle arrayHandle = GCHandle.Alloc(bytearray, GCHandleType.Pinned);
            object structure = Marshal.PtrToStructure(arrayHandle.AddrOfPinnedObject(), type);
            arrayHandle.Free();
            return structure;
        }


        // Public methods 


        /// <summary>
        /// Called when a USB device is detected and initializes the query thread to determine
        /// device bootloader capabilities.
        /// </summary>
        public void DeviceAttached()
        {
            // State and QueryThreadResults are set before the thread check, so a second call while
            // a query is still running reports QUERY and RUNNING again without starting another
            // thread.
            State = EnumBootloaderStates.QUERY;
            QueryThreadResults = EnumQueryResults.RUNNING;
            _deviceAttached = true;

            // Don't allow a new thread to be spawned when this thread is already alive
            if (_threadQuery != null && _threadQuery.IsAlive)
                return;

            _threadQuery = new Thread(QueryThreadStart);
            _threadQuery.Start();
        }

        /// <summary>
        /// Marks the device as removed.
        /// </summary>
        public void DeviceRemoved()
        {
            // Only clears the flag; worker threads that are already running are neither stopped
            // nor signalled.
            if (_deviceAttached)
            {
                _deviceAttached = false;
            }
        }

        /// <summary>
        /// Opens an MCS file and loads the byte location/data into the MemoryRegion
        /// structure.
        /// 
        /// Returns:
        /// 0x00 = success
        /// 0x01 = Invalid record type
        /// 0x02 = Checksum did not calculate
        /// </summary>
        /// <param name="FileName">MCS file to be opened.</param>
        public byte OpenMcsFile(String FileName)
        {
            // Local variables
            bool formatError = false;
            // Once formatError is set, the current record makes the method return its code;
            // hexFileProgramMemorySize counts the data bytes appended.
            bool fileLoaded = false;
            byte returnCode = 0x00;
            UInt32 upperAddress = 0x00;
            UInt32 hexFileProgramMemorySize = 0;

            FileStream fileRead = null;
            StreamReader textFile = null;

            try
            {
                fileRead = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                textFile = new StreamReader(fileRead);

                // The FPGA buffer is replaced before parsing starts, so after a format error or an
                // exception it holds the bytes appended before the failing record.
                _fpgaMemoryData = new List<byte>();

                string inputString;

                // The EOF record sets fileLoaded, which ends the loop before any later line is
                // used. A file without one is parsed to its end and still returns 0x00.
                while ((inputString = textFile.ReadLine()) != null
                    && !fileLoaded)
                {
                    //
                    // Get Record type and length
                    //
                    inputString = inputString.Trim();
                    // Lines that are empty or all whitespace are skipped after Trim.
                    if (inputString.Length > 0)
                    {

                        // A line without the leading ':' is still parsed below as it stands. It
                        // returns 0x01 unless its checksum also fails, which overwrites the code
                        // with 0x02; a line too short for the Substring calls throws instead, and
                        // the exception is rethrown to the caller.
                        if (inputString[0] != ':')
                        {
                            // Critical, didn't find ':'
                            formatError = true;
                            returnCode = 0x01;
                        }
                        else
                        {
                            inputString = inputString.Substring(1, inputString.Length - 1);
                        }

                        // After the colon a record reads LL AAAA TT, then LL data bytes, then CC,
                        // all as hex pairs: byte count, 16-bit offset, type, data, checksum. The
                        // lengths of the data and checksum Substrings follow from LL.
                        UInt32 payloadLength = StringToHex(inputString.Substring(0, 2));
                        UInt32 offset = StringToHex(inputString.Substring(2, 4));
                        UInt32 type = StringToHex(inputString.Substring(6, 2));
                        string data = inputString.Substring(8, (int)payloadLength * 2);
                        UInt32 checksum = StringToHex(inputString.Substring(((int)payloadLength * 2) + 8, 2));

                        UInt32 calculatedChecksum = 0x00;
                        // The checksum covers the count, both offset bytes, the type and the data,
                        // that is payloadLength + 4 byte pairs, and their two's-complement low
                        // byte has to equal CC. For ":020000040000FA" the sum is 2+0+0+4+0+0 = 6,
                        // and ~6 + 1 has the low byte 0xFA, so the record passes.
                        for (byte i = 0; i < payloadLength + 0x04; i++)
                        {
                            calculatedChecksum += StringToHex(inputString.Substring(i * 2, 2));
                        }
                        calculatedChecksum = (UInt32)(~(calculatedChecksum) + 1);
                        if ((calculatedChecksum & 0x00FF) != checksum)
                        {
                            // Critical, checksum mismatch
                            formatError = true;
                            returnCode = 0x02;
                        }

                        if (formatError == false)
                        {
                            //
                            // Convert and store data
                            //
                            switch (type)
                            {
                                case MCS_FILE_EXTENDED_LINEAR_ADDRESS:
                                    // A nonzero upper address goes straight to the next line
                                    // (continue applies to the while loop) and leaves
                                    // _fpgaStartAddress unchanged. A zero one stores 0 << 16,
                                    // which is 0; data records that follow either kind are
                                    // appended all the same.
                                    upperAddress = StringToHex(data); // Page address
                                    if (upperAddress != 0x00)
                                    {
                                        continue;
                                    }
                                    else
                                        _fpgaStartAddress = upperAddress << 16;

                                    break;
                                case MCS_FILE_EOF:
                                    fileLoaded = true;
                                    break;
                                // Data bytes are appended in file order. The offset parsed above
                                // does not decide where a byte lands, so gaps between record
                                // addresses are closed up in _fpgaMemoryData.
                                case MCS_FILE_DATA:
                                    for (byte i = 0; i < payloadLength; i++)
                                    {
                                        byte value = (byte)StringToHex(data.Substring(i * 2, 2));

                                        _fpgaMemoryData.Add(value);

                                        hexFileProgramMemorySize++;
                                    }
                                    break;
                            }
                        }
                        else
                            return returnCode;
                    }
                }
                // Reached only when no record set formatError, so the code here is 0x00.
                return returnCode;
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Close all files and memory
                if (textFile != null)
                    textFile.Close();
                if (fileRead != null)
                    fileRead.Close();
            }
        }

        /// <summary>
        /// Opens an Efinix SDP binary file as a bit stream.  File must be converted
        /// to this format first to be valid.
        /// 
        /// Returns:
        /// 0x00 = success
        /// 0x01 = Invalid record type
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public byte OpenEfinixFile(String FileName)
        {
            // Local variables
            byte returnCode = 0x00;
            FileStream fileRead = null;
            StreamReader textFile = null;

            try
            {
                fileRead = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                textFile = new StreamReader(fileRead);

                // The buffer is replaced before reading, so after an invalid line it still holds
                // the bytes parsed before that line.
                _fpgaMemoryData = new List<byte>();

                string inputString;

                while (((inputString = textFile.ReadLine()) != null)
                    && (returnCode == 0x00))
                {
                    // Each line has to be exactly two hex characters and becomes one byte. The
                    // first line of any other length, including an empty line or one with trailing
                    // spaces, sets 0x01 and stops the loop.
                    if (inputString.Length == 2)
                    {
                        byte value = (byte)StringToHex(inputString);

                        _fpgaMemoryData.Add(value);
                    }
                    else
                        returnCode = 0x01;
                }
                return returnCode;
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Close all files and memory
                if (textFile != null)
                    textFile.Close();
                if (fileRead != null)
                    fileRead.Close();
            }
        }

        /// <summary>
        /// Loads a binary into memory.
        /// 
        /// Returns:
        /// 0x00 = success
        /// 0x01 = error
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public byte OpenBinFile(String FileName)
        {
            // Local variables
            byte returnCode = 0x00;
            FileStream fileRead = null;
            BinaryReader binReader = null;

            try
            {
                fileRead = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                binReader = new BinaryReader(fileRead);

                // The flash buffer is replaced even when the file turns out to be empty, which
                // leaves ProgramARM nothing to send.
                _armFlashData = new List<byte>();

                byte[] buffer;

                // Reads 1024-byte chunks until ReadBytes returns an empty array at the end of the
                // stream; the last chunk may be shorter. I/O errors surface as exceptions, so the
                // method returns 0x00 whenever it returns at all.
                buffer = binReader.ReadBytes(1024);
                while (buffer.Length != 0)
                {
                    _armFlashData.AddRange(buffer);
                    buffer = binReader.ReadBytes(1024);
                }
                return returnCode;
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Close all files and memory
                if (binReader != null)
                    binReader.Close();
                if (fileRead != null)
                    fileRead.Close();
            }
        }

        /// <summary>
        /// Initializes the byte array that contains the data that will be programmed 
        /// into the memory regions of the attached microcontroller.
        /// </summary>
        public void InitializeMemoryData()
        {
            // Needs a successful query first for the region count, sizes and _bytesPerAddress. The
            // verify thread compares device reads against these arrays.
            for (byte i = 0; i < _memoryRegionsDetected; i++) // Initialize all memory to blank values
            {
                // Each region gets (Size + 1) * _bytesPerAddress bytes, but only the first Size *
                // _bytesPerAddress are filled below, so the last _bytesPerAddress bytes stay 0x00.
                _memoryData[i] = new byte[((_memoryRegions[i].Size + 1) * _bytesPerAddress)];
                for (uint j = 0; j < _memoryRegions[i].Size * _bytesPerAddress; j++)
                {
                    // With two bytes per address every fourth byte is 0x00 and the rest are 0xFF:
                    // Size 4 gives the 10-byte array FF FF FF 00 FF FF FF 00 00 00. Verify skips
                    // mismatches at these same positions.
                    if ((_bytesPerAddress == 2) && (((j + 1) % 4) == 0))
                    {
                        _memoryData[i][j] = 0x00;
                        continue;
                    }
                    _memoryData[i][j] = 0xFF;
                }
            }
        }

        /// <summary>
        /// Starts the programming thread.  Results can be monitored
        /// using the ProgramThreadResults variable.
        /// </summary>
        public void ProgramARM(byte[] Data)
        {
            // A non-empty argument replaces the flash buffer; an empty one programs whatever
            // OpenBinFile or an earlier call left there. Data must not be null, because its Length
            // is read first.
            if (Data.Length != 0)
            {
                _armFlashData = new List<byte>();
                _armFlashData.AddRange(Data);
            }
            // With nothing to send, success is reported at once, and neither a thread nor State is
            // touched.
            if (_armFlashData.Count == 0)
            {
                ProgramThreadResults = EnumProgrammingResults.SUCCESS;
                return;
            }
            else
            {
                // Don't allow a new thread to be spawned when this thread is already alive
                if (_threadProgram != null && _threadProgram.IsAlive)
                    return;
                // State and the result are set before the thread starts, so a caller that polls
                // right after this call already sees PROGRAM and RUNNING.
                State = EnumBootloaderStates.PROGRAM;
                ProgramThreadResults = EnumProgrammingResults.RUNNING;
                _threadProgram = new Thread(ProgramARMThreadStart);
                _threadProgram.Start();
            }
        }

        /// <summary>
        /// Starts the verification thread.  Results can be monitored
        /// using the VerifyThreadResults variable.
        /// </summary>
        public void Verify()
        {
            // Don't allow a new thread to be spawned when this thread is already alive
            if (_threadVerify != null && _threadVerify.IsAlive)
                return;

            // Unlike the other start methods, this sets neither State nor VerifyThreadResults: the
            // result keeps its previous value until the thread finishes. The thread needs a prior
            // query and arrays from InitializeMemoryData to compare against.
            _threadVerify = new Thread(VerifyThreadStart);
            _threadVerify.Start();
        }

        /// <summary>
        /// Writes the serial memory data to the device
        /// </summary>
        public void WriteSMem(byte[] Data, UInt32 StartAddress)
        {
            // Don't allow a new thread to be spawned when this thread is already alive
            if (_threadSMem != null && _threadSMem.IsAlive)
                return;

            State = EnumBootloaderStates.WRITE_SMEM;
            SMemThreadResults = EnumSMemResults.RUNNING;

            // Copies the caller's array, so the caller can reuse it once this call returns; the
            // thread sends the copy.
            _serialMemoryData = new byte[Data.Length];
            Data.CopyTo(_serialMemoryData, 0);

            _threadSMem = new Thread(SMemThreadStart);
            // The start address is boxed into the thread's object parameter, and SMemThreadStart
            // converts it back with Convert.ToUInt32.
            _threadSMem.Start(StartAddress);
        }

        public void WriteSerialNumber()
        {
            // Don't allow a new thread to be spawned when this thread is already alive
            if (_threadSMem != null && _threadSMem.IsAlive)
                return;

            State = EnumBootloaderStates.WRITE_SERIALNUMBER;
            SMemThreadResults = EnumSMemResults.RUNNING;

            // The 12 serial-number bytes, including any space padding from the setter, become the
            // data. They are written from address 16 with WRITE_SERNUM, because State is
            // WRITE_SERIALNUMBER when the thread checks it.
            _serialMemoryData = new byte[_serialNumber.Length];
            _serialNumber.CopyTo(_serialMemoryData, 0);

            _threadSMem = new Thread(SMemThreadStart);
            _threadSMem.Start(16);
        }

        /// <summary>
        /// Writes the FPGA data to the device
        /// </summary>
        public void WriteFPGAMem()
        {
            // An empty FPGA buffer is reported as success at once, without a thread or a change of
            // State.
            if (_fpgaMemoryData.Count == 0)
            {
                FPGAMemThreadResults = EnumSMemResults.SUCCESS;
                return;
            }
            // Don't allow a new thread to be spawned when this thread is already alive
            if (_threadFPGAMem != null && _threadFPGAMem.IsAlive)
                return;

            State = EnumBootloaderStates.WRITE_FPGAMEM;
            FPGAMemThreadResults = EnumSMemResults.RUNNING;

            _threadFPGAMem = new Thread(FPGAMemThreadStart);
            _threadFPGAMem.Start();
        }

        /// <summary>
        /// Reads the FPGA data from the device
        /// </summary>
        public void ReadFPGAMem()
        {
            if (_fpgaMemoryData.Count == 0)
            {
                FPGAMemThreadResults = EnumSMemResults.SUCCESS;
                return;
            }

            // Don't allow a new thread to be spawned when this thread is already alive
            if (_threadFPGAMem != null && _threadFPGAMem.IsAlive)
                return;

            // Reading back uses the WRITE_FPGAMEM state and the same thread field as writing, so a
            // read cannot start while a write is running, or the other way round.
            State = EnumBootloaderStates.WRITE_FPGAMEM;
            FPGAMemThreadResults = EnumSMemResults.RUNNING;

            _threadFPGAMem = new Thread(FPGAMemReadThreadStart);
            _threadFPGAMem.Start();
        }

        // Private methods for all threads

        // Query Thread methods
        private void QueryThreadStart()
        {
            // The same value as BootloaderCommands.QUERY_DEVICE.
            const byte STANDARD_HID_QUERY_COMMAND = 0x02; //Query location of program memory 
            SafeFileHandle _handleDevice = null;
            FileStream _writer = null;
            GenericCommand _commandStructure = new GenericCommand();
            QueryResults _queryStructure = new QueryResults()
            {
                MemoryRegions = new MemoryRegion[MAX_DATA_REGIONS]
            };


            _enablePrint = true;
            try
            {
                // Reset before the device is opened, so a query that fails at any point leaves
                // zero regions for the other threads.
                _memoryRegionsDetected = 0;

                // Instantiate object with GENERIC_WRITE and GENERIC_READ access
                _handleDevice = Win32.CreateFile(_devicePath,
                    Win32.FILE_GENERIC_WRITE | Win32.FILE_GENERIC_READ,
                    Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE,
                    IntPtr.Zero,
                    Win32.OPEN_EXISTING,
                    Win32.FILE_ATTRIBUTE_NORMAL,
                    IntPtr.Zero); // Fill Handle variable for future use

                // Any nonzero last Win32 error after CreateFile is treated as a failed open: the
                // thread reports WRITE_FILE_FAILED and progress 100.
                if (Marshal.GetLastWin32Error() != 0)
                {
                    QueryThreadResults = EnumQueryResults.WRITE_FILE_FAILED;
                    _progressStatus = 100;
                    return;
                }

                // A synchronous stream over the HID handle with a 65-byte buffer; each Write sends
                // one report, and each Read waits until a report arrives.
                _writer = new FileStream(_handleDevice, FileAccess.ReadWrite, RAW_PACKET_SIZE, false);

                // Progress moves through 10, 50 and 90 as the request is sent and the reply read
                // and decoded, and ends at 100 on every exit path.
                _progressStatus = 10;

                _commandStructure.WindowsReserved = 0x00;
                _commandStructure.Command = STANDARD_HID_QUERY_COMMAND;

                byte[] buffer = StructureToByteArray(_commandStructure);

                _writer.Write(buffer, 0, RAW_PACKET_SIZE); // Initiate query
                _progressStatus = 50;
                ApplicationLogger.AppLogger.LogInfo("Query sent");

                // Gives the device 100 ms between the request and the read of its reply.
                Thread.Sleep(100);

                buffer = new byte[RAW_PACKET_SIZE];
                _writer.Read(buffer, 0, RAW_PACKET_SIZE);

                _queryStructure = (QueryResults)ByteArrayToStructure(buffer, typeof(QueryResults));
                _progressStatus = 90;

                // Copies regions in order until the END type or the sixth entry, so
                // _memoryRegionsDetected equals the number of leading regions that are not END.
                for (byte i = 0; i < MAX_DATA_REGIONS; i++)
                {
                    if (_queryStructure.MemoryRegions[i].Type != EnumMemoryRegionType.END)
                    {
                        _memoryRegions[i].Type = _queryStructure.MemoryRegions[i].Type;
                        _memoryRegions[i].Address = _queryStructure.MemoryRegions[i].Address;
                        _memoryRegions[i].Size = _queryStructure.MemoryRegions[i].Size;

                        _memoryRegionsDetected++;
                    }
                    else
                        break;
                }

                // A family code outside the four listed leaves _bytesPerAddress at its earlier
                // value, which is 0 on a fresh instance.
                var deviceFamily = (EnumDeviceFamily)_queryStructure.DeviceFamily;

                switch (deviceFamily)
                {
                    case EnumDeviceFamily.PIC18:
                        _bytesPerAddress = 1;
                        break;
                    case EnumDeviceFamily.PIC24:
                        _bytesPerAddress = 2;
                        break;
                    case EnumDeviceFamily.PIC32:
                        _bytesPerAddress = 1;
                        break;
                    case EnumDeviceFamily.ARM:
                        _bytesPerAddress = 4;
                        break;
                }

                _bytesPerPacket = _queryStructure.BytesPerPacket;

                // The version comes right after the END marker byte that follows the last region:
                // regions take 9 bytes each from byte 4, so with two regions they fill bytes
                // 4..21, the marker sits at 22, and n = 5 + 2*9 = 23. The version is then read
                // big-endian from bytes 23 and 24.
                var n = 5 + (_memoryRegionsDetected * (sizeof(byte) + sizeof(uint) + sizeof(uint)));
                BootloaderVersion = (ushort)((buffer[n] << 8) | (buffer[n + 1]));

                // The longer reply layout is read only for the seven product IDs listed here,
                // which is every Products entry except the first.
                if (_device.ProductID == USBProductID.TX_10W_ARMBoot ||
                    _device.ProductID == USBProductID.TX_5W_ARMBoot ||
                    _device.ProductID == USBProductID.TX_10W_ARMBootDual ||
                    _device.ProductID == USBProductID.TX_5W_ARMBootDual ||
                    _device.ProductID == USBProductID.TX_25W_ARMBoot ||
                    _device.ProductID == USBProductID.TX_5W_ARMBootM5 ||
                    _device.ProductID == USBProductID.TX_10W_ARMBootM5)
                {
                    // From version 0x11 the reply continues after the version with major, minor,
                    // revision, test, 12 serial bytes and 22 name bytes. With two regions these
                    // take bytes 25..28, 29..40 and 41..62. With three regions the name would need
                    // bytes 50..71, past the 65-byte buffer, so Array.Copy throws and the query
                    // ends as WRITE_FILE_FAILED.
                    if (BootloaderVersion >= 0x11)
                    {
                        n += sizeof(ushort);
                        SWMajor = buffer[n++];
                        SWMinor = buffer[n++];
                        SWRevision = buffer[n++];
                        SWTest = buffer[n++];
                        Array.Copy(buffer, n, _serialNumber, 0, 12);
                        n += 12;
                        Array.Copy(buffer, n, _configName, 0, 22);
                    }
                    else
                    {
                        // Older bootloaders and other products get zero version fields, a serial
                        // number of 12 spaces and an empty configuration name.
                        SWRevision = SWMinor = SWMajor = SWTest = 0;
                        SerialNumber = "";
                        _configName[0] = 0;
                    }
                }
                else // PIC defaults
                {
                    SWRevision = SWMinor = SWMajor = SWTest = 0;
                    SerialNumber = "";
                    _configName[0] = 0;
                }

                QueryThreadResults = EnumQueryResults.SUCCESS;
                _progressStatus = 100;
                return;
            }
            catch (Exception)
            {
                // An exception here ends the query with WRITE_FILE_FAILED and _progressStatus at
                // 100.
                QueryThreadResults = EnumQueryResults.WRITE_FILE_FAILED;
                _progressStatus = 100;
                return;
            }
            finally
            {
                if (_writer != null)
                    _writer.Close();
                if (!_handleDevice.IsClosed)
                    _handleDevice.Close();
            }
        }

        // Programming and Verification Thread methods
        private void ProgramARMThreadStart()
        {
            SafeFileHandle _handleDevice = null;
            FileStream _writer = null;

            try
            {
                _handleDevice = Win32.CreateFile(_devicePath,
                   Win32.FILE_GENERIC_WRITE | Win32.FILE_GENERIC_READ,
                   Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE,
                   IntPtr.Zero,
                   Win32.OPEN_EXISTING,
                   Win32.FILE_ATTRIBUTE_NORMAL,
                   IntPtr.Zero); // Fill Handle variable for future use

                if (Marshal.GetLastWin32Error() != 0)
                {
                    ProgramThreadResults = EnumProgrammingResults.WRITE_FILE_FAILED;
                    _progressStatus = 100;
                    return;
                }

                _writer = new FileStream(_handleDevice, FileAccess.ReadWrite, RAW_PACKET_SIZE, false);
                _enablePrint = true;

                // The result is set to RUNNING again here and progress restarts at 0. From here
                // on, progress counts packets, not percent, until the final assignment of 100.
                ProgramThreadResults = EnumProgrammingResults.RUNNING;
                _progressStatus = 0;

                UInt32 start = 0x00000000;
                UInt32 bPacket;
                UInt32 pageCount = 0;
                UInt32 byteCount = 0;
                UInt32 pageBytes = 0;

                // Called to notify PIC that programming is going to begin
                byte[] buffer = new byte[RAW_PACKET_SIZE];
                ProgramDevice programCommand = new ProgramDevice();
                programCommand.WindowsReserved = 0;
                programCommand.Command = (byte)BootloaderCommands.PROGRAM_START;

                // On recovering from ERASE, the host still holds the last known 
                // non-zero valid address. You cannot return this address, since 
                // this is then idntified as the programming start address.
                // High water mark needs to be erased. high water mrk sits
                // on number of columns in flash + 2. So we need to send a program_device
                // command with blank data and that last address. PIC did
                // not update address since no data was received i.e. address 
                // remains same
                programCommand.Data = new byte[_bytesPerPacket];
                // The start packet carries the number of full packets in the image and a count of
                // 0: 1000 bytes at 56 bytes per packet gives 1000 / 56 = 17. Its reply is read
                // before any data packet is sent, but its contents are not checked.
                programCommand.Address = (uint)(_armFlashData.Count / _bytesPerPacket);
                programCommand.BytesPerPacket = 0x00;
                buffer = StructureToByteArray(programCommand);
                _writer.Write(buffer, 0, RAW_PACKET_SIZE);
                buffer = new byte[RAW_PACKET_SIZE];
                _writer.Read(buffer, 0, buffer.Length);


                programCommand.Command = (byte)BootloaderCommands.PROGRAM_DEVICE;
                // One data array of _bytesPerPacket bytes is reused for every packet. Bytes past
                // the current count keep the previous packet's values, and BytesPerPacket tells
                // the receiver how many are valid.
                programCommand.Data = new byte[_bytesPerPacket];

                Stopwatch sw = new Stopwatch();
                sw.Start();
                // Example with 56 bytes per packet and a 300-byte image: four 56-byte packets fill
                // 224 bytes of page 0, the fifth is cut to 32 to finish the page, and the last 44
                // bytes go as one PROGRAM_COMPLETE packet addressed to page 0x100.
                while (byteCount < _armFlashData.Count)
                {
                    // A full packet is used while enough bytes remain; a shorter final packet is
                    // first marked PROGRAM_COMPLETE.
                    if (_armFlashData.Count >= byteCount + _bytesPerPacket)
                        bPacket = _bytesPerPacket;
                    else
                    {
                        bPacket = (uint)(_armFlashData.Count - byteCount);
                        programCommand.Command = (byte)BootloaderCommands.PROGRAM_COMPLETE; // Last command
                    }


                    // When the packet would cross the page end, it is cut to the bytes left in the
                    // page and switched back to PROGRAM_DEVICE, because more data follows it.
                    if (pageBytes + bPacket > PAGE_SIZE) // Page boundaries cannot be crossed during a programming command
                    {
                        bPacket = PAGE_SIZE - pageBytes;
                        programCommand.Command = (byte)BootloaderCommands.PROGRAM_DEVICE; // Not the last packet
                    }


                    // This check applies PROGRAM_COMPLETE exactly to the packet whose last byte is
                    // the last byte of the image, whichever size rule chose its length.
                    if (byteCount + bPacket == _armFlashData.Count) // End of file
                        programCommand.Command = (byte)BootloaderCommands.PROGRAM_COMPLETE;
                    for (int i = 0; i < bPacket; i++)
                    {
                        programCommand.Data[i] = _armFlashData[(int)byteCount + i];
                    }
                    // start grows by 256 for each finished page, so every packet of a page carries
                    // the same page-aligned base. The mask keeps bits 8 to 23: start 0x1200 is
                    // sent as 0x1200.
                    programCommand.Address = start & 0xFFFF00;
                    programCommand.BytesPerPacket = (byte)bPacket;
                    buffer = StructureToByteArray(programCommand);
                    _writer.Write(buffer, 0, RAW_PACKET_SIZE);
                    pageBytes += bPacket;

                    // End of page or EOF
                    if ((pageBytes == PAGE_SIZE) || (byteCount + bPacket == _armFlashData.Count))
                    {
                        // Wait for programming operation to complete
                        buffer = new byte[RAW_PACKET_SIZE];
                        // Each packet, whether or not it ends a page, gets one reply read before
                        // the next write. The reply is decoded but its fields are not checked.
                        _writer.Read(buffer, 0, buffer.Length);
                        GetDataResults getDataResult = (GetDataResults)ByteArrayToStructure(buffer, typeof(GetDataResults));

                        // After a full page, or the end of the image, the in-page count starts
                        // again and the address moves to the next 256-byte page.
                        pageBytes = 0;
                        start += PAGE_SIZE;
                        pageCount++;
                    }
                    else
                    {
                        buffer = new byte[RAW_PACKET_SIZE];
                        _writer.Read(buffer, 0, buffer.Length);
                        GetDataResults getDataResult = (GetDataResults)ByteArrayToStructure(buffer, typeof(GetDataResults));
                    }

                    byteCount += bPacket;
                    _progressStatus++;
                }
                ProgramThreadResults = EnumProgrammingResults.SUCCESS;
                _progressStatus = 100;
                sw.Stop();
                return;
            }
            catch (Exception)
            {
                _enablePrint = true;
                _progressStatus = 100;
                ProgramThreadResults = EnumProgrammingResults.WRITE_FILE_FAILED;
                return;
            }
            finally
            {
                if (_writer != null)
                    _writer.Close();
                if (!_handleDevice.IsClosed)
                    _handleDevice.Close();
            }
        }

        private void VerifyThreadStart()
        {
            SafeFileHandle _hardwareHandle = null;
            FileStream _writer = null;

            try
            {
                _hardwareHandle = Win32.CreateFile(_devicePath,
                   Win32.FILE_GENERIC_WRITE | Win32.FILE_GENERIC_READ,
                   Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE,
                   IntPtr.Zero,
                   Win32.OPEN_EXISTING,
                   Win32.FILE_ATTRIBUTE_NORMAL,
                   IntPtr.Zero); // Fill Handle variable for future use

                if (Marshal.GetLastWin32Error() != 0)
                {
                    VerifyThreadResults = EnumVerifyResults.WRITE_FILE_FAILED;
                    _progressStatus = 100;
                    return;
                }

                _writer = new FileStream(_hardwareHandle, FileAccess.ReadWrite, RAW_PACKET_SIZE, false);

                UInt32 start = 0;
                UInt32 count = 0;
                UInt32 readCount = 0;

                byte[] buffer = new byte[RAW_PACKET_SIZE];
                GetData getCommand = new GetData();
                getCommand.WindowsReserved = 0;
                getCommand.Command = (byte)BootloaderCommands.GET_DATA;

                // Walks each region except CONFIG regions in device-address units, from Address up
                // to Address + Size.
                for (byte i = 0; i < _memoryRegionsDetected; i++)
                {
                    if (_memoryRegions[i].Type != EnumMemoryRegionType.CONFIG)
                    {
                        start = _memoryRegions[i].Address;
                        while (start < _memoryRegions[i].Address + (_memoryRegions[i].Size))
                        {
                            // Progress here is a per-region percentage: at 84 addresses into a
                            // 100-address region it is 100*84/100 = 84.
                            _progressStatus = (byte)(100 * (start - _memoryRegions[i].Address) / (_memoryRegions[i].Size));
                            getCommand.Address = start;
                            getCommand.BytesPerPacket = _bytesPerPacket;
                            // A request normally covers _bytesPerPacket / _bytesPerAddress
                            // addresses. Near the region end the byte count shrinks to what
                            // remains: with 56 bytes per packet, 2 bytes per address and Size 100,
                            // the request at offset 84 would reach 112, so it asks for 56 -
                            // (112-100)*2 = 32 bytes.
                            if (start + (_bytesPerPacket / _bytesPerAddress) > _memoryRegions[i].Address + _memoryRegions[i].Size)
                            {
                                getCommand.BytesPerPacket = (byte)(_bytesPerPacket - ((start + (_bytesPerPacket / _bytesPerAddress) - (_memoryRegions[i].Address + _memoryRegions[i].Size)) * _bytesPerAddress));
                            }
                            // The count is rounded up to a whole number of addresses: 58 bytes
                            // with 4 bytes per address becomes 60.
                            while (getCommand.BytesPerPacket % _bytesPerAddress != 0)
                            {
                                getCommand.BytesPerPacket++;
                            }
                            buffer = StructureToByteArray(getCommand);
                            _writer.Write(buffer, 0, buffer.Length); // Send get instruction to device over USB
                            count++;
                            // start advances by a full packet's worth of addresses even after a
                            // shortened request, which moves it past the region end and ends the
                            // loop.
                            start += (uint)(_bytesPerPacket / _bytesPerAddress);

                            _writer.Read(buffer, 0, buffer.Length); // Read the response
                            readCount++;
                            GetDataResults readResult = (GetDataResults)ByteArrayToStructure(buffer, typeof(GetDataResults));
                            // The compare position comes from the address echoed in the reply, not
                            // from the request, converted from addresses to bytes in the region's
                            // array.
                            uint dataPointer = (readResult.Address - _memoryRegions[i].Address) * (_bytesPerAddress);
                            // Verify the data read
                            for (byte j = 0; j < readResult.BytesPerPacket; j++)
                            {
                                // Verified bytes sit at the end of the 58-byte Data field: a reply
                                // with BytesPerPacket 32 is compared from Data[26] to Data[57].
                                if ((_memoryData[i][dataPointer + j]) != (readResult.Data[readResult.Data.Length - readResult.BytesPerPacket + j]))
                                {
                                    // With two bytes per address, mismatches at every fourth byte
                                    // of a packet are skipped; these are the positions
                                    // InitializeMemoryData sets to 0x00.
                                    if ((_bytesPerAddress == 2) && (((j + 1) % 4) == 0)) // Ignore every 4th byte for PIC24, some memory mismatch is okay
                                        continue;
                                    _enablePrint = true;
                                    VerifyThreadResults = EnumVerifyResults.MISMATCH_FAILURE;
                                    _progressStatus = 100;
                                    return;
                                }
                            }
                            // Don't starve CPU
                            Thread.Sleep(0);
                        }
                    }
                }
                VerifyThreadResults = EnumVerifyResults.SUCCESS;
                _progressStatus = 100;
                return;
            }
            catch (Exception)
            {
                _enablePrint = true;
                VerifyThreadResults = EnumVerifyResults.WRITE_FILE_FAILED;
                _progressStatus = 100;
                return;
            }
            finally
            {
                if (_writer != null)
                    _writer.Close();
                if (!_hardwareHandle.IsClosed)
                    _hardwareHandle.Close();
            }
        }

        // Serial/FPGA Memory Programming Thread methods
        private void SMemThreadStart(object StartAddress)
        {
            SafeFileHandle _hardwareHandle = null;
            FileStream _writer = null;

            try
            {
                _hardwareHandle = Win32.CreateFile(_devicePath,
                   Win32.FILE_GENERIC_WRITE | Win32.FILE_GENERIC_READ,
                   Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE,
                   IntPtr.Zero,
                   Win32.OPEN_EXISTING,
                   Win32.FILE_ATTRIBUTE_NORMAL,
                   IntPtr.Zero); // Fill Handle variable for future use

                if (Marshal.GetLastWin32Error() != 0)
                {
                    SMemThreadResults = EnumSMemResults.WRITE_FILE_FAILED;
                    _progressStatus = 100;
                    return;
                }

                _writer = new FileStream(_hardwareHandle, FileAccess.ReadWrite, RAW_PACKET_SIZE, false);
                _enablePrint = true;

                SMemThreadResults = EnumSMemResults.RUNNING;
                _progressStatus = 0;

                // Converts the boxed start address back; this is 16 for a serial-number write.
                UInt32 start = Convert.ToUInt32(StartAddress);
                UInt32 bPacket;
                UInt32 byteCount = 0;
                byte[] buffer = new byte[RAW_PACKET_SIZE];

                // Called to notify PIC that programming is going to begin
                ProgramDevice programCommand = new ProgramDevice();
                programCommand.WindowsReserved = 0;
                // Only the seven listed product IDs get the start packet, which carries the number
                // of full packets in the data and a count of 0. Its reply is read but not checked,
                // and for other products data is sent straight away.
                if (_device.ProductID == USBProductID.TX_10W_ARMBoot ||
                    _device.ProductID == USBProductID.TX_5W_ARMBoot ||
                    _device.ProductID == USBProductID.TX_10W_ARMBootDual ||
                    _device.ProductID == USBProductID.TX_5W_ARMBootDual ||
                    _device.ProductID == USBProductID.TX_25W_ARMBoot ||
                    _device.ProductID == USBProductID.TX_5W_ARMBootM5 ||
                    _device.ProductID == USBProductID.TX_10W_ARMBootM5)
                {
                    // On recovering from ERASE, the host still holds the last known 
                    // non-zero valid address. You cannot return this address, since 
                    // this is then idntified as the programming start address.
                    // High water mark needs to be erased. high water mrk sits
                    // on number of columns in flash + 2. So we need to send a program_device
                    // command with blank data and that last address. PIC did
                    // not update address since no data was received i.e. address 
                    // remains same
                    programCommand.Command = (byte)BootloaderCommands.PROGRAM_START;
                    programCommand.Data = new byte[_bytesPerPacket];
                    programCommand.Address = (uint)(_serialMemoryData.Length / _bytesPerPacket);
                    programCommand.BytesPerPacket = 0x00;
                    buffer = StructureToByteArray(programCommand);
                    _writer.Write(buffer, 0, RAW_PACKET_SIZE);
                    buffer = new byte[RAW_PACKET_SIZE];
                    _writer.Read(buffer, 0, buffer.Length);
                }

                // State has to be set before the thread starts: WRITE_SERIALNUMBER selects
                // WRITE_SERNUM, and any other state sends WRITE_SMEM.
                if (State == EnumBootloaderStates.WRITE_SERIALNUMBER)
                {
                    programCommand.Command = (byte)BootloaderCommands.WRITE_SERNUM;
                }
                else programCommand.Command = (byte)BootloaderCommands.WRITE_SMEM;

                programCommand.Data = new byte[_bytesPerPacket];

                // Write the data
                while (byteCount < _serialMemoryData.Length)
                {
                    // Example: 100 bytes from address 0 at 56 bytes per packet go as 56 bytes at
                    // address 0, then 44 at address 56. A 12-byte serial number fits in one packet
                    // at address 16.
                    if (_serialMemoryData.Length - byteCount >= _bytesPerPacket)
                        bPacket = _bytesPerPacket;
                    else
                        bPacket = (uint)(_serialMemoryData.Length - byteCount);

                    for (int i = 0; i < bPacket; i++)
                    {
                        programCommand.Data[i] = _serialMemoryData[(int)(byteCount + i)];
                    }

                    // Addresses here advance by bytes sent, one per byte, unlike the page-based
                    // addresses of the program and FPGA threads.
                    programCommand.Address = start;
                    programCommand.BytesPerPacket = (byte)bPacket;
                    buffer = StructureToByteArray(programCommand);
                    _writer.Write(buffer, 0, RAW_PACKET_SIZE);

                    // Wait for programming operation to complete
                    buffer = new byte[RAW_PACKET_SIZE];
                    _writer.Read(buffer, 0, buffer.Length);
                    GetDataResults getDataResult = (GetDataResults)ByteArrayToStructure(buffer, typeof(GetDataResults));
                    // Each reply has to echo the packet's data from Data[0] onward; the first
                    // differing byte stops the thread with MISMATCH_FAILURE, after which nothing
                    // further is sent.
                    for (int i = 0; i < bPacket; i++)
                    {
                        if (getDataResult.Data[i] != programCommand.Data[i])
                        {
                            _enablePrint = true;
                            SMemThreadResults = EnumSMemResults.MISMATCH_FAILURE;
                            _progressStatus = 100;
                            return;
                        }
                    }
                    start += bPacket;
                    byteCount += bPacket;
                    _progressStatus++;
                }

                SMemThreadResults = EnumSMemResults.SUCCESS;
                _progressStatus = 100;
                return;
            }
            catch (Exception)
            {
                _enablePrint = true;
                _progressStatus = 100;
                SMemThreadResults = EnumSMemResults.WRITE_FILE_FAILED;
                return;
            }
            finally
            {
                if (_writer != null)
                    _writer.Close();
                if (!_hardwareHandle.IsClosed)
                    _hardwareHandle.Close();
            }
        }

        private void FPGAMemThreadStart()
        {
            SafeFileHandle _hardwareHandle = null;
            FileStream _writer = null;

            try
            {
                _hardwareHandle = Win32.CreateFile(_devicePath,
                   Win32.FILE_GENERIC_WRITE | Win32.FILE_GENERIC_READ,
                   Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE,
                   IntPtr.Zero,
                   Win32.OPEN_EXISTING,
                   Win32.FILE_ATTRIBUTE_NORMAL,
                   IntPtr.Zero); // Fill Handle variable for future use

                if (Marshal.GetLastWin32Error() != 0)
                {
                    FPGAMemThreadResults = EnumSMemResults.WRITE_FILE_FAILED;
                    _progressStatus = 100;
                    return;
                }

                _writer = new FileStream(_hardwareHandle, FileAccess.ReadWrite, RAW_PACKET_SIZE, false);
                _enablePrint = true;

                FPGAMemThreadResults = EnumSMemResults.RUNNING;
                _progressStatus = 0;

                // Page addresses start from _fpgaStartAddress and grow by 256 per finished page.
                UInt32 start = _fpgaStartAddress;
                UInt32 bPacket;
                UInt32 pageCount = 0;
                UInt32 byteCount = 0;
                UInt32 pageBytes = 0;

                // Called to notify PIC that programming is going to begin
                byte[] buffer = new byte[RAW_PACKET_SIZE];
                ProgramDevice programCommand = new ProgramDevice();
                programCommand.WindowsReserved = 0;

                programCommand.Command = (byte)BootloaderCommands.PROGRAM_START;

                // On recovering from ERASE, the host still holds the last known 
                // non-zero valid address. You cannot return this address, since 
                // this is then idntified as the programming start address.
                // High water mark needs to be erased. high water mrk sits
                // on number of columns in flash + 2. So we need to send a program_device
                // command with blank data and that last address. PIC did
                // not update address since no data was received i.e. address 
                // remains same
                programCommand.Data = new byte[_bytesPerPacket];
                // The start packet carries the number of full packets in the image and a count of
                // 0. Its reply is read and not checked.
                programCommand.Address = (uint)(_fpgaMemoryData.Count / _bytesPerPacket);
                programCommand.BytesPerPacket = 0x00;
                buffer = StructureToByteArray(programCommand);
                _writer.Write(buffer, 0, RAW_PACKET_SIZE);
                buffer = new byte[RAW_PACKET_SIZE];
                _writer.Read(buffer, 0, buffer.Length);

                // WRITE_FPGAMEM (11) for data packets; COMPLETE_FPGAMEM (14) is set on the packet
                // that ends the image.
                programCommand.Command = (byte)BootloaderCommands.WRITE_FPGAMEM;
                programCommand.Data = new byte[_bytesPerPacket];

                // The read-back request never sets Address or BytesPerPacket, so each
                // VERIFY_FPGAMEM request carries zeros in both, and the loop below advances by the
                // count in each reply.
                GetData readCommand = new GetData();
                readCommand.WindowsReserved = 0;
                readCommand.Command = (byte)BootloaderCommands.VERIFY_FPGAMEM;

                Stopwatch sw = new Stopwatch();
                sw.Start();
                // Splits the image into packets and pages the same way as ProgramARMThreadStart,
                // with WRITE_FPGAMEM for packets inside the image and COMPLETE_FPGAMEM for the
                // packet that ends it. In addition, each finished page is read back and compared
                // before the next page is sent.
                while (byteCount < _fpgaMemoryData.Count)
                {
                    if (_fpgaMemoryData.Count >= byteCount + _bytesPerPacket)
                        bPacket = _bytesPerPacket;
                    else
                    {
                        bPacket = (uint)(_fpgaMemoryData.Count - byteCount);
                        programCommand.Command = (byte)BootloaderCommands.COMPLETE_FPGAMEM; // Last command
                    }


                    if (pageBytes + bPacket > PAGE_SIZE) // Page boundaries cannot be crossed during a programming command
                    {
                        bPacket = PAGE_SIZE - pageBytes;
                        programCommand.Command = (byte)BootloaderCommands.WRITE_FPGAMEM; // Not the last packet
                    }

                    if (byteCount + bPacket == _fpgaMemoryData.Count) // End of file
                        programCommand.Command = (byte)BootloaderCommands.COMPLETE_FPGAMEM;

                    for (int i = 0; i < bPacket; i++)
                    {
                        programCommand.Data[i] = _fpgaMemoryData[(int)byteCount + i];
                    }

                    // All packets of a page carry the same page base, start masked to bits 8 to
                    // 23.
                    programCommand.Address = start & 0xFFFF00;
                    programCommand.BytesPerPacket = (byte)bPacket;
                    buffer = StructureToByteArray(programCommand);
                    _writer.Write(buffer, 0, RAW_PACKET_SIZE);
                    pageBytes += bPacket;

                    // End of page or EOF
                    if ((pageBytes == PAGE_SIZE) || (byteCount + bPacket == _fpgaMemoryData.Count))
                    {
                        // Wait for programming operation to complete
                        buffer = new byte[RAW_PACKET_SIZE];
                        _writer.Read(buffer, 0, buffer.Length);
                        GetDataResults getDataResult = (GetDataResults)ByteArrayToStructure(buffer, typeof(GetDataResults));

                        // Read the page back and verify it
                        uint index = 0;
                        // Gathers the page's bytes from successive VERIFY_FPGAMEM replies, taking
                        // each reply's BytesPerPacket bytes from Data[0], until as many bytes as
                        // were just written have arrived.
                        byte[] readBuffer = new byte[PAGE_SIZE];
                        while (index < pageBytes)
                        {
                            buffer = StructureToByteArray(readCommand);
                            _writer.Write(buffer, 0, RAW_PACKET_SIZE);
                            // Wait for programming operation to complete
                            buffer = new byte[RAW_PACKET_SIZE];
                            _writer.Read(buffer, 0, buffer.Length);
                            getDataResult = (GetDataResults)ByteArrayToStructure(buffer, typeof(GetDataResults));

                            // Read back the data
                            for (int i = 0; i < getDataResult.BytesPerPacket &&
                                index < PAGE_SIZE; i++)
                            {
                                readBuffer[index++] = getDataResult.Data[i];
                            }

                            // The compare runs only when the collected count equals the bytes
                            // written to this page; a full page is 256 bytes, a final partial page
                            // fewer.
                            if (index == pageBytes)
                            {
                                for (int i = 0; i < index; i++)
                                {
                                    // pageCount * 256 finds the page in the image because each
                                    // earlier page was sent as exactly 256 bytes: page 2 starts at
                                    // image byte 512.
                                    if (readBuffer[i] != _fpgaMemoryData[(int)(pageCount * PAGE_SIZE) + i])
                                    {
                                        _enablePrint = true;
                                        FPGAMemThreadResults = EnumSMemResults.MISMATCH_FAILURE;
                                        _progressStatus = 100;
                                        return;
                                    }
                                }
                                break;
                            }
                        }


                        pageBytes = 0;
                        start += PAGE_SIZE;
                        pageCount++;
                    }
                    else
                    {
                        // Mid-page packets get one reply each before the next write; it is decoded
                        // but not checked.
                        buffer = new byte[RAW_PACKET_SIZE];
                        _writer.Read(buffer, 0, buffer.Length);
                        GetDataResults getDataResult = (GetDataResults)ByteArrayToStructure(buffer, typeof(GetDataResults));
                    }

                    byteCount += bPacket;
                    _progressStatus++;
                }
                FPGAMemThreadResults = EnumSMemResults.SUCCESS;
                _progressStatus = 100;
                sw.Stop();
                return;
            }
            catch (Exception)
            {
                _enablePrint = true;
                _progressStatus = 100;
                FPGAMemThreadResults = EnumSMemResults.WRITE_FILE_FAILED;
                return;
            }
            finally
            {
                if (_writer != null)
                    _writer.Close();
                if (!_hardwareHandle.IsClosed)
                    _hardwareHandle.Close();
            }
        }

        private void FPGAMemReadThreadStart()
        {
            SafeFileHandle _hardwareHandle = null;
            FileStream _writer = null;

            try
            {
                _hardwareHandle = Win32.CreateFile(_devicePath,
                   Win32.FILE_GENERIC_WRITE | Win32.FILE_GENERIC_READ,
                   Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE,
                   IntPtr.Zero,
                   Win32.OPEN_EXISTING,
                   Win32.FILE_ATTRIBUTE_NORMAL,
                   IntPtr.Zero); // Fill Handle variable for future use

                if (Marshal.GetLastWin32Error() != 0)
                {
                    FPGAMemThreadResults = EnumSMemResults.WRITE_FILE_FAILED;
                    _progressStatus = 100;
                    return;
                }

                _writer = new FileStream(_hardwareHandle, FileAccess.ReadWrite, RAW_PACKET_SIZE, false);
                _enablePrint = true;

                FPGAMemThreadResults = EnumSMemResults.RUNNING;
                _progressStatus = 0;

                UInt32 start = _fpgaStartAddress;
                UInt32 bPacket;
                UInt32 byteCount = 0;

                byte[] buffer = new byte[RAW_PACKET_SIZE];
                // Holds the whole image as read back, so the comparison below can run once after
                // the last reply.
                byte[] readArray = new byte[_fpgaMemoryData.Count];

                GetData getCommand = new GetData();
                getCommand.WindowsReserved = 0;
                getCommand.Command = (byte)BootloaderCommands.READ_FPGAMEM;

                Stopwatch sw = new Stopwatch();
                sw.Start();
                while (byteCount < _fpgaMemoryData.Count)
                {
                    // Requests at most _bytesPerPacket bytes, with the last request cut to
                    // whatever remains.
                    if (_fpgaMemoryData.Count >= byteCount + _bytesPerPacket)
                        bPacket = _bytesPerPacket;
                    else
                    {
                        bPacket = (uint)(_fpgaMemoryData.Count - byteCount);
                    }

                    // Request addresses are bytes from _fpgaStartAddress, so the second 56-byte
                    // request asks for start + 56.
                    getCommand.Address = _fpgaStartAddress + byteCount;
                    getCommand.BytesPerPacket = (byte)bPacket;
                    buffer = StructureToByteArray(getCommand);
                    _writer.Write(buffer, 0, RAW_PACKET_SIZE);

                    // Wait for programming operation to complete
                    buffer = new byte[RAW_PACKET_SIZE];
                    _writer.Read(buffer, 0, buffer.Length);
                    GetDataResults readResult = (GetDataResults)ByteArrayToStructure(buffer, typeof(GetDataResults));
                    // byteCount advances by the count the reply states, not by the size requested.
                    // A reply that claims more bytes than remain runs past readArray, and the
                    // resulting exception ends the thread as WRITE_FILE_FAILED.
                    for (int i = 0; i < readResult.BytesPerPacket; i++)
                    {
                        readArray[(int)byteCount++] = readResult.Data[i];
                    }

                    // Once the whole image has been read, it is compared byte for byte with the
                    // loaded data, and the first difference gives MISMATCH_FAILURE.
                    if (byteCount == _fpgaMemoryData.Count)
                    {
                        for (int i = 0; i < byteCount; i++)
                        {
                            if (readArray[i] != _fpgaMemoryData[i])
                            {
                                _enablePrint = true;
                                FPGAMemThreadResults = EnumSMemResults.MISMATCH_FAILURE;
                                _progressStatus = 100;
                                return;
                            }
                        }
                    }
                    // Progress counts requests, not percent, until it is set to 100 when the
                    // thread ends.
                    _progressStatus++;
                }
                FPGAMemThreadResults = EnumSMemResults.SUCCESS;
                _progressStatus = 100;
                sw.Stop();
                return;
            }
            catch (Exception)
            {
                _enablePrint = true;
                _progressStatus = 100;
                FPGAMemThreadResults = EnumSMemResults.WRITE_FILE_FAILED;
                return;
            }
            finally
            {
                if (_writer != null)
                    _writer.Close();
                if (!_hardwareHandle.IsClosed)
                    _hardwareHandle.Close();
            }
        }
    }
}
