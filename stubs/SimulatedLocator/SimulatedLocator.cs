// Stand-in for a locator on the USB bus: a simulated locator that takes the place of the HID report
// stream under usbCallatoDevice (hand it to usbCallatoDevice.Attach). These machines have no
// locator. It answers the program's HID protocol from what was written to it: config pages kept
// per DOWNLOAD_TARGET, 512-byte datalog sectors, a firmware image, a clock, a version, a serial
// number and page locks. Every reply is computed; CRCs come from the program's own crc class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using dorriFen;

namespace SimulatedLocator
{
    /// <summary>
    /// Plays a locator over a Stream of 65-byte HID reports. Write decodes each command frame,
    /// taking a 16-bit command from bytes 1 and 2 and parameters from bytes 3 and 7, and queues one
    /// reply for it. Read waits on that queue for up to ReadTimeout milliseconds and then throws
    /// TimeoutException. After REQ_BLOCK_WRITE announces p1 blocks, that many following frames are
    /// taken as 64-byte data for the RAM buffer instead of commands, and they get no reply. The RAM
    /// buffer is filled that way or by REQ_DOWNLOAD_PACKET; REQ_DOWNLOAD_CRC checks it and
    /// REQ_PROGRAM_FLASH moves it into Firmware or Pages. REQ_BLOCK_READ_EX and REQ_SECTOR_READ_EX
    /// load a read buffer, which REQ_BLOCK_READ_NEXT and REQ_SECTOR_READ_NEXT drain one block per
    /// call. An unknown command, or one whose check fails, is answered with RPY_ERROR.
    /// </summary>
    public class SimulatedLocator : Stream
    {
        private const int ReportLength = 65;
        private const uint RPY_ERROR = 0x2114;
        private const int SectorSize = 512;

        private readonly crc crcCalc = new crc();
        private readonly Queue<byte[]> replies = new Queue<byte[]>();

        /// <summary>Config pages as last programmed, by DOWNLOAD_TARGET.</summary>
        public readonly Dictionary<DOWNLOAD_TARGET, byte[]> Pages = new Dictionary<DOWNLOAD_TARGET, byte[]>();
        /// <summary>Firmware images as last programmed (Code or Bootloader).</summary>
        public readonly Dictionary<DOWNLOAD_TARGET, byte[]> Firmware = new Dictionary<DOWNLOAD_TARGET, byte[]>();
        /// <summary>The datalog flash, served 512 bytes a sector; past its end the flash reads erased.</summary>
        public byte[] Datalog = new byte[0];
        public string Version;
        public string SerialNumber;
        public LocatorVariant Variant;
        /// <summary>Bit i set: config area i takes protobuf pages (GET_CFG_PB_STATUS).</summary>
        public uint PbStatus;
        /// <summary>True for an older locator that knows only the packet download.</summary>
        public bool PacketDownloadOnly;
        /// <summary>Damages one byte of the next block received, as a bad transfer would.</summary>
        public bool CorruptNextBlock;

        private byte[] ram = new byte[0];
        private int ramLength;
        private int blocksExpected;
        private int blocksReceived;
        private byte[] readBuffer;
        private int readBlocksLeft;
        private int readOffset;
        private long clockOffsetSeconds;

        public SimulatedLocator(string version, string serialNumber, LocatorVariant variant)
        {
            Version = version;
            SerialNumber = serialNumber;
            Variant = variant;
        }

        /// <summary>Reads the datalog flash from a file.</summary>
        public void LoadDatalog(string path)
        {
            Datalog = File.ReadAllBytes(path);
        }

        public override int ReadTimeout { get; set; } = 3000;
        public override bool CanTimeout { get { return true; } }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] frame = new byte[ReportLength];
            Array.Copy(buffer, offset, frame, 0, Math.Min(count, ReportLength));
            lock (replies)
            {
                if (blocksReceived < blocksExpected)
                    TakeBlock(frame);
                else
                    Answer(frame);
                Monitor.PulseAll(replies);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (replies)
            {
                if (replies.Count == 0 && !Monitor.Wait(replies, ReadTimeout))
                    throw new TimeoutException();
                byte[] reply = replies.Dequeue();
                int n = Math.Min(count, ReportLength);
                Array.Copy(reply, 0, buffer, offset, n);
                return n;
            }
        }

        private void TakeBlock(byte[] frame)
        {
            int at = blocksReceived++ * 64;
            Array.Copy(frame, 1, ram, at, 64);
            if (CorruptNextBlock)
            {
                ram[at] ^= 0x5a;
                CorruptNextBlock = false;
            }
        }

        private void Answer(byte[] frame)
        {
            uint cmd = (uint)(frame[1] | (frame[2] << 8));
            uint p1 = GetUInt(frame, 3);
            uint p2 = GetUInt(frame, 7);
            byte[] reply = new byte[ReportLength];
            uint code = RPY_ERROR;
            string name = Find(cmd);
            switch (name)
            {
                case "REQ_DOWNLOAD_SETUP":
                    ram = new byte[0];
                    ramLength = 0;
                    code = Response(name);
                    break;
                case "REQ_BLOCK_WRITE":
                    if (!PacketDownloadOnly)
                    {
                        blocksExpected = (int)p1;
                        blocksReceived = 0;
                        ramLength = blocksExpected * 64;
                        ram = new byte[ramLength];
                        code = Response(name);
                    }
                    break;
                case "REQ_DOWNLOAD_PACKET":
                    if (p1 + 32 > ram.Length)
                        Array.Resize(ref ram, (int)p1 + 32);
                    Array.Copy(frame, 7, ram, p1, 32);
                    ramLength = Math.Max(ramLength, (int)p1 + 32);
                    Array.Copy(frame, 3, reply, 3, 4);
                    code = Response(name);
                    break;
                case "REQ_DOWNLOAD_CRC":
                    if (p1 <= ram.Length)
                    {
                        PutUInt(reply, 3, crcCalc.update_crc(0, ram, (int)p1, 0));
                        code = Response(name);
                    }
                    break;
                case "REQ_PROGRAM_FLASH":
                    if (Program((DOWNLOAD_TARGET)frame[3]))
                        code = Response(name);
                    break;
                case "REQ_FLASH_CRC":
                case "REQ_PROGRAM_PTR":
                    code = Response(name);
                    break;
                case "REQ_BLOCK_READ_EX":
                    // A page is served in whole 64-byte blocks, its tail read as erased flash.
                    byte[] page = Served((DOWNLOAD_TARGET)frame[3], 0);
                    StartRead(page, page.Length / 64);
                    PutUInt(reply, 3, (uint)readBlocksLeft);
                    PutUInt(reply, 7, crcCalc.update_crc(0, page, page.Length, 0));
                    code = Response(name);
                    break;
                case "REQ_READ_32B":
                    // The first 32 bytes at a page's flash address, for the pages that have one.
                    DOWNLOAD_TARGET at32;
                    if (PageAddresses.TryGetValue(p1, out at32))
                    {
                        Array.Copy(Served(at32, 32), 0, reply, 3, 32);
                        code = Response(name);
                    }
                    break;
                case "REQ_SECTOR_READ_EX":
                    byte[] sectors = new byte[p2 * SectorSize];
                    for (int i = 0; i < sectors.Length; i++)
                    {
                        long at = p1 * SectorSize + i;
                        sectors[i] = at < Datalog.Length ? Datalog[at] : (byte)0xff;
                    }
                    StartRead(sectors, sectors.Length / 64);
                    PutUInt(reply, 3, (uint)readBlocksLeft);
                    code = Response(name);
                    break;
                case "REQ_BLOCK_READ_NEXT":
                case "REQ_SECTOR_READ_NEXT":
                    if (readBlocksLeft > 0)
                    {
                        // A block reply is the 64 data bytes alone, after the report ID.
                        Array.Copy(readBuffer, readOffset, reply, 1, 64);
                        readOffset += 64;
                        readBlocksLeft--;
                        replies.Enqueue(reply);
                        return;
                    }
                    break;
                case "REQ_SET_RTC":
                    clockOffsetSeconds = p1 - NowSeconds();
                    code = Response(name);
                    break;
                case "REQ_GET_RTC":
                    PutUInt(reply, 3, (uint)(NowSeconds() + clockOffsetSeconds));
                    code = Response(name);
                    break;
                case "REQ_SOFTWARE_VER":
                    PutString(reply, Version);
                    code = Response(name);
                    break;
                case "REQ_READ_SERIALNO":
                    PutString(reply, SerialNumber);
                    code = Response(name);
                    break;
                case "REQ_WRITE_SERIALNO":
                    SerialNumber = Encoding.ASCII.GetString(frame, 3, ReportLength - 3).Split('\0')[0];
                    code = Response(name);
                    break;
                case "REQ_READ_VARIANT_TYPE":
                    reply[3] = (byte)Variant;
                    code = Response(name);
                    break;
                case "REQ_GET_CFG_PB_STATUS":
                    PutUInt(reply, 3, PbStatus);
                    code = Response(name);
                    break;
                case "REQ_READ_PAGE_LOCK":
                    // The lock bits live in the page's first byte; an unwritten page reads erased.
                    byte[] locked;
                    reply[3] = Pages.TryGetValue((DOWNLOAD_TARGET)frame[3], out locked) && locked.Length > 0 ? locked[0] : (byte)0xff;
                    code = Response(name);
                    break;
                case "REQ_REBOOT_REQUEST":
                case "REQ_REBOOT_LOCATOR":
                    code = Response(name);
                    break;
            }
            reply[1] = (byte)code;
            reply[2] = (byte)(code >> 8);
            replies.Enqueue(reply);
        }

        /// <summary>Moves what was received into flash: a firmware image, one page, or all pages.</summary>
        private bool Program(DOWNLOAD_TARGET target)
        {
            byte[] data = new byte[ramLength];
            Array.Copy(ram, data, ramLength);
            switch (target)
            {
                case DOWNLOAD_TARGET.Code:
                case DOWNLOAD_TARGET.Bootloader:
                    Firmware[target] = data;
                    return true;
                case DOWNLOAD_TARGET.AllConfig:
                    // Each page is [target:4][length:4][data].
                    int at = 0;
                    while (at + 8 <= data.Length && data[at] != 0xff)
                    {
                        int length = (int)GetUInt(data, at + 4);
                        byte[] page = new byte[length];
                        Array.Copy(data, at + 8, page, 0, length);
                        Pages[(DOWNLOAD_TARGET)data[at]] = page;
                        at += 8 + length;
                    }
                    return true;
                case DOWNLOAD_TARGET.Invalid:
                case DOWNLOAD_TARGET.DataLog:
                    return false;
                default:
                    Pages[target] = data;
                    return true;
            }
        }

        /// <summary>Flash addresses of the pages that TabBase.LocatorPageIsConfigured reads.</summary>
        private static readonly Dictionary<uint, DOWNLOAD_TARGET> PageAddresses = new Dictionary<uint, DOWNLOAD_TARGET>
        {
            { 0x7FC000, DOWNLOAD_TARGET.GeographicOptions },
            { 0x7F4000, DOWNLOAD_TARGET.CloudSettings },
            { 0x790000, DOWNLOAD_TARGET.FeatureLog },
        };

        /// <summary>The page held for a target, padded with 0xFF to whole 64-byte blocks and to at least minLength bytes.</summary>
        private byte[] Served(DOWNLOAD_TARGET target, int minLength)
        {
            byte[] page;
            if (!Pages.TryGetValue(target, out page))
                page = new byte[0];
            byte[] served = new byte[Math.Max(minLength, (page.Length + 63) / 64 * 64)];
            for (int i = 0; i < served.Length; i++)
                served[i] = i < page.Length ? page[i] : (byte)0xff;
            return served;
        }

        private void StartRead(byte[] data, int blocks)
        {
            readBuffer = data;
            readBlocksLeft = blocks;
            readOffset = 0;
        }

        private static string Find(uint cmd)
        {
            foreach (cmdTable.CommandEntry entry in cmdTable.commandTable)
            {
                if (entry.command == cmd && cmd != 0)
                    return entry.commandName;
            }
            return null;
        }

        private static uint Response(string name)
        {
            return cmdTable.response(name);
        }

        private static long NowSeconds()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        private static uint GetUInt(byte[] b, int at)
        {
            return (uint)(b[at] | (b[at + 1] << 8) | (b[at + 2] << 16) | (b[at + 3] << 24));
        }

        private static void PutUInt(byte[] b, int at, uint value)
        {
            b[at] = (byte)value;
            b[at + 1] = (byte)(value >> 8);
            b[at + 2] = (byte)(value >> 16);
            b[at + 3] = (byte)(value >> 24);
        }

        private static void PutString(byte[] b, string text)
        {
            byte[] ascii = Encoding.ASCII.GetBytes(text ?? "");
            Array.Copy(ascii, 0, b, 3, Math.Min(ascii.Length, ReportLength - 4));
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
