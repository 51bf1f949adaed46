/*
 * Runs transfers between a byte image and a device on a BackgroundWorker thread, using commands
 * sent through AppManager.CallatoDeviceInstance. The public Download and Upload methods set the
 * shared fields (FlashImage, ByteCount, DownloadTarget, TransferDirection and, for sector reads,
 * sectorNumber and sectorCount) and then start the worker. DownloadTask then chooses a chain of
 * steps from those fields and stops at the first step that fails. Each step writes its request
 * bytes into outBuf and reads the reply from inBuf, and both buffers belong to the device
 * instance. Progress goes out through ReportProgress as a status string, a byte count or an array
 * of floats, and the overall success is placed in the worker's Result as a bool.
 */
using System;
using System.ComponentModel;


namespace dorriFen
{
    /// <summary>
    /// A second Download or Upload call must wait until the previous run has completed, because
    /// RunWorkerAsync throws InvalidOperationException while the worker is busy.
    /// </summary>
    public class Downloader : System.ComponentModel.BackgroundWorker
    {
        /// <summary>
        /// Holds the bytes to send for downloads, or the caller's array that uploads fill in place.
        /// It is read in 64-byte blocks or 32-byte packets, so it may be read past ByteCount up to
        /// the next block boundary.
        /// </summary>
        protected byte[] FlashImage;
        /// <summary>
        /// Outgoing report. Byte 0 stays 0, bytes 1-2 carry a command code where a step sets one,
        /// and parameters start at byte 3 in little-endian order. In the data loops, image bytes
        /// fill bytes 1 to 64.
        /// </summary>
        private byte[] outBuf;
        /// <summary>
        /// Incoming report. Parameters of a command reply start at byte 3, and data reports carry
        /// 64 bytes from byte 1.
        /// </summary>
        private byte[] inBuf;
        /// <summary>
        /// Number of bytes to send. For uploads it is the capacity of FlashImage, and a device that
        /// reports more than this makes the upload fail.
        /// </summary>
        private uint ByteCount;
        private DOWNLOAD_TARGET DownloadTarget;
        private DOWNLOAD_DIRECTION TransferDirection;
        /// <summary>
        /// Set only by StartDataCapture. DownloadTask checks it before anything else and clears it
        /// once the capture loop ends.
        /// </summary>
        private bool ContinuousUploadActive;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Starting sector and number of sectors for UploadSector, sent to the device as four bytes
        /// each.
        /// </summary>
        uint sectorNumber;
        uint sectorCount;

        #region Downloader
        /// <summary>
        /// Progress reporting must be enabled, because ReportProgress throws
        /// InvalidOperationException on a worker that does not report progress. The buffers are
        /// taken from AppManager.CallatoDeviceInstance here, so that instance must already exist.
        /// </summary>
        public Downloader()
            : base()
        {
            InitializeComponent();
            WorkerReportsProgress = true;
            DoWork += new DoWorkEventHandler(DownloadTask);

            inBuf = AppManager.CallatoDeviceInstance.inputBuffer;
            outBuf = AppManager.CallatoDeviceInstance.outputBuffer;
        }
        #endregion

        #region Downloader
        public Downloader(ref System.ComponentModel.IContainer container)
            : base()
        {
            container.Add(this);
            InitializeComponent();
        }
        #endregion

        #region Download
        /// <summary>
        /// Sends the image's MemoryImage and Length unchanged. Both targets take the full chain in
        /// DownloadTask, including DownloadSetup and ProgramPointer.
        /// </summary>
        public void Download(LdrImage image, bool doBootloader)
        {
            FlashImage = image.MemoryImage;
            ByteCount = image.Length;

            if (doBootloader)
            {
                DownloadTarget = DOWNLOAD_TARGET.Bootloader;
            }
            else
            {
                DownloadTarget = DOWNLOAD_TARGET.Code;
            }
            TransferDirection = DOWNLOAD_DIRECTION.Down;
            RunWorkerAsync();
        }
        #endregion

        #region rebootNow
        /// <summary>
        /// Sends REQ_REBOOT_LOCATOR only after isRebootSupported has sent REQ_REBOOT_REQUEST and
        /// received the expected reply, so a reboot takes two commands. The reply to the second
        /// command is not checked.
        /// </summary>
        public void rebootNow()
        {
            if (isRebootSupported() == true)
            {
                AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_REBOOT_LOCATOR"), 3000);

            }
        }
        #endregion

        #region isRebootSupported
        /// <summary>
        /// True only when the code returned for REQ_REBOOT_REQUEST equals cmdTable.response for the
        /// same name.
        /// </summary>
        public bool isRebootSupported()
        {
            uint retCode = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_REBOOT_REQUEST"), 3000);

            return (retCode == cmdTable.response("REQ_REBOOT_REQUEST"));

        }
        #endregion
        #region Download
        /// <summary>
        /// Trailing 0xFF bytes are not sent. For example, an 8-byte image whose last three bytes
        /// are 0xFF gives ByteCount 8, then 7, 6 and 5 while it steps over the 0xFF bytes; it stops
        /// at 4 and is raised to 5. An image made only of 0xFF bytes still sends 1 byte.
        /// </summary>
        public void Download(byte[] image, DOWNLOAD_TARGET target)
        {
            FlashImage = image;
            ByteCount = (uint)image.Length;
            do
            {
                ByteCount--;
            }
            while (ByteCount > 0 && image[ByteCount] == 0xff);
            ByteCount++;
            DownloadTarget = target;
            TransferDirection = DOWNLOAD_DIRECTION.Down;
            RunWorkerAsync();
        }
        #endregion

        #region Download
        /// <summary>
        /// Sends the whole configuration image to the AllConfig target. DownloadTask therefore uses
        /// the DownloadData path, with no setup step, no packet fallback and no pointer step.
        /// </summary>
        public void Download(ConfigImage cfg)
        {
            FlashImage = cfg.MemoryImage;
            ByteCount = (uint)cfg.Length;
            DownloadTarget = DOWNLOAD_TARGET.AllConfig;
            TransferDirection = DOWNLOAD_DIRECTION.Down;
            RunWorkerAsync();
        }
        #endregion

        #region Upload
        /// <summary>
        /// The device decides how much data comes back, and ByteCount only limits it. The array is
        /// overwritten from index 0.
        /// </summary>
        public void Upload(byte[] image, DOWNLOAD_TARGET target)
        {
            FlashImage = image;
            ByteCount = (uint)image.Length;
            DownloadTarget = target;
            TransferDirection = DOWNLOAD_DIRECTION.Up;
            RunWorkerAsync();
        }
        #endregion

        #region Upload
        /// <summary>
        /// The DataLog target routes this upload to UploadSector. With the default count, one
        /// sector is requested.
        /// </summary>
        public void Upload(byte[] image, int sector, int count = 1)
        {
            sectorNumber = (uint)sector;
            sectorCount = (uint)count;
            FlashImage = image;
            ByteCount = (uint)image.Length;
            DownloadTarget = DOWNLOAD_TARGET.DataLog;
            TransferDirection = DOWNLOAD_DIRECTION.Up;
            RunWorkerAsync();
        }
        #endregion

        #region StartDataCapture
        private void StartDataCapture()
        {
            ContinuousUploadActive = true;
            RunWorkerAsync();
        }
        #endregion

        #region DownloadTask
        /// <summary>
        /// Runs on the worker thread. For Code and Bootloader, each step runs only if all earlier
        /// ones returned true, so the first failure leaves false as the result. Other download
        /// targets write with DownloadData directly. The 300 ms sleep delays the completion that
        /// follows on every path.
        /// </summary>
        private void DownloadTask(object sender, DoWorkEventArgs e)
        {
            bool bRetCode = false;

            if (ContinuousUploadActive)
            {
                bRetCode = RunDataCapture();
                ContinuousUploadActive = false;
            }
            else if (TransferDirection == DOWNLOAD_DIRECTION.Up)
            {

                // Use Sector read for data log upload
                if (DownloadTarget == DOWNLOAD_TARGET.DataLog)
                {
                    bRetCode = UploadSector();
                }
                else
                {
                    bRetCode = UploadData();
                }
            }
            else
            {
                if (DownloadTarget == DOWNLOAD_TARGET.Code || DownloadTarget == DOWNLOAD_TARGET.Bootloader)
                {
                    bRetCode = DownloadSetup();
                    if (bRetCode)
                        bRetCode = DownloadImage();
                    if (bRetCode)
                        bRetCode = CheckRamCrc();
                    if (bRetCode)
                        bRetCode = ProgramFlash();
                    if (bRetCode)
                        bRetCode = CheckFlashCrc();
                    if (bRetCode)
                        bRetCode = ProgramPointer();
                }
                else
                {
                    bRetCode = DownloadData();
                    if (bRetCode)
                        bRetCode = CheckRamCrc();
                    if (bRetCode)
                        bRetCode = ProgramFlash();
                    if (bRetCode)
                        bRetCode = CheckFlashCrc();
                }
            }
            System.Threading.Thread.Sleep(300);
            e.Result = bRetCode;
        }
        #endregion

        #region RunDataCapture
        /// <summary>
        /// Sends REQ_CONTINUOUS_READ and then reads reports until a read fails. Bytes 1-4 are a
        /// little-endian counter, and a report is passed on only when the counter differs from the
        /// last one seen. Because repeat starts at 0, a first report with counter 0 is not passed
        /// on. Bytes 5 to 44 are copied as ten floats into the same array for every report. The
        /// method returns false only when the command is refused, and returns true once reading
        /// stops.
        /// </summary>
        private bool RunDataCapture()
        {
            bool bRetCode = true;
            int repeat = 0;
            uint i;
            uint uiVal;
            float[] floatValues = new float[10];

            outBuf[0] = 0;
            uiVal = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_CONTINUOUS_READ"), 3000);
            if (uiVal != cmdTable.response("REQ_CONTINUOUS_READ"))
                return false;
            bRetCode = AppManager.CallatoDeviceInstance.HidSingleRead();
            while (bRetCode)
            {
                i = (uint)(inBuf[1] + (inBuf[2] << 8) + (inBuf[3] << 16) + (inBuf[4] << 24));
                if (repeat != (int)i)
                {
                    repeat = (int)i;
                    Buffer.BlockCopy(inBuf, 5, floatValues, 0, 10 * sizeof(float));
                    // Binary data
                    ReportProgress(0, floatValues);
                }
                bRetCode = AppManager.CallatoDeviceInstance.HidSingleRead();
            }
            return true;
        }
        #endregion

        #region UploadDataOLD
        /// <summary>
        /// Same reply handling as UploadData, but each 64-byte block is read with no
        /// REQ_BLOCK_READ_NEXT request before it.
        /// </summary>
        private bool UploadDataOLD()
        {
            uint i, j;
            uint inChecksum;
            uint outChecksum;
            bool bRetCode = true;

            int progCount = 0;
            ReportProgress(0, "Uploading data");
            outBuf[0] = 0x00;	// Always required for reports on the PC
            outBuf[3] = (byte)(DownloadTarget);
            outBuf[4] = 0x00;
            i = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_BLOCK_READ"), 3000);
            if (i != cmdTable.response("REQ_BLOCK_READ"))
                return false;
            i = (uint)(inBuf[3] + (inBuf[4] << 8) + (inBuf[5] << 16) + (inBuf[6] << 24));
            i = 64 * i;
            if ((int)i > ByteCount)
            {
                return false;
            }
            if ((int)i <= 0)
            {
                return bRetCode;
            }

            j = 0;
            inChecksum = (uint)(inBuf[7] + (inBuf[8] << 8) + (inBuf[9] << 16) + (inBuf[10] << 24));

            uint sectorOffset = 0;
            while (j < i)
            {
                bRetCode = AppManager.CallatoDeviceInstance.HidSingleRead();

                if (bRetCode == false)
                    break;
                Array.Copy(inBuf, 1, FlashImage, sectorOffset, 64);
                sectorOffset += 64;
                j += 64;
                if (++progCount >= 32)
                {
                    progCount = 0;
                    ReportProgress(0, (int)j);
                }
            }
            if (bRetCode)
            {
                outChecksum = AppManager.crcInstance.update_crc(0, FlashImage, (int)i, 0);
                bRetCode = (inChecksum == outChecksum);
            }
            return bRetCode;
        }
        #endregion

        #region UploadData
        /// <summary>
        /// The REQ_BLOCK_READ_EX reply gives a block count in bytes 3-6 and the device's CRC in
        /// bytes 7-10. For example, a count of 4 means 256 bytes: with a 200-byte FlashImage this
        /// returns false, while a count of 0 returns true and copies nothing. For each block, the
        /// REQ_BLOCK_READ_NEXT code is written low byte first and one report is read. Progress is
        /// reported every 32 blocks, which is 2048 bytes. The result is true only if the CRC from
        /// crcInstance.update_crc over the first 256 bytes matches the device's CRC.
        /// </summary>
        private bool UploadData()
        {
            uint i, j;
            uint inChecksum;
            uint outChecksum;
            bool bRetCode = true;

            int progCount = 0;
            ReportProgress(0, "Uploading data");
            outBuf[0] = 0x00;	// Always required for reports on the PC
            outBuf[3] = (byte)(DownloadTarget);
            outBuf[4] = 0x00;
            i = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_BLOCK_READ_EX"), 3000);
            if (i != cmdTable.response("REQ_BLOCK_READ_EX"))
                return false;
            i = (uint)(inBuf[3] + (inBuf[4] << 8) + (inBuf[5] << 16) + (inBuf[6] << 24));
            i = 64 * i;
            if ((int)i > ByteCount)
            {
                return false;
            }
            if ((int)i <= 0)
            {
                return bRetCode;
            }

            j = 0;
            inChecksum = (uint)(inBuf[7] + (inBuf[8] << 8) + (inBuf[9] << 16) + (inBuf[10] << 24));

            uint sectorOffset = 0;
            while (j < i)
            {
                // Tell the device we want the next sector
                outBuf[0] = 0x00;
                outBuf[1] = (byte)(cmdTable.command("REQ_BLOCK_READ_NEXT") & 0xff);
                outBuf[2] = (byte)((cmdTable.command("REQ_BLOCK_READ_NEXT") >> 8) & 0xff);
                bRetCode = AppManager.CallatoDeviceInstance.HidSingleWrite();
                if (bRetCode == false)
                    break;
                bRetCode &= AppManager.CallatoDeviceInstance.HidSingleRead();

                if (bRetCode == false)
                    break;
                Array.Copy(inBuf, 1, FlashImage, sectorOffset, 64);
                sectorOffset += 64;
                j += 64;
                if (++progCount >= 32)
                {
                    progCount = 0;
                    ReportProgress(0, (int)j);
                }
            }
            if (bRetCode)
            {
                outChecksum = AppManager.crcInstance.update_crc(0, FlashImage, (int)i, 0);
                bRetCode = (inChecksum == outChecksum);
            }
            return bRetCode;
        }
        #endregion

        #region UploadSector
        /// <summary>
        /// Sector number and count go into outBuf[3..10], low byte first. For example, sector
        /// 0x0102 becomes 02 01 00 00. The reply count is handled as in UploadData, but blocks are
        /// requested with REQ_SECTOR_READ_NEXT. The result reflects only whether the writes and
        /// reads succeeded.
        /// </summary>
        private bool UploadSector()
        {
            bool bRetCode = true;
            uint i, j;
            int progCount = 0;

            ReportProgress(0, "Uploading sector");
            outBuf[0] = 0x00;	// Always required for reports on the PC
            outBuf[3] = (byte)sectorNumber;
            outBuf[4] = (byte)(sectorNumber >> 8);
            outBuf[5] = (byte)(sectorNumber >> 16);
            outBuf[6] = (byte)(sectorNumber >> 24);
            outBuf[7] = (byte)sectorCount;
            outBuf[8] = (byte)(sectorCount >> 8);
            outBuf[9] = (byte)(sectorCount >> 16);
            outBuf[10] = (byte)(sectorCount >> 24);
            i = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_SECTOR_READ_EX"), 3000);
            if (i != cmdTable.response("REQ_SECTOR_READ_EX"))
                return false;
            i = (uint)(inBuf[3] + (inBuf[4] << 8) + (inBuf[5] << 16) + (inBuf[6] << 24));
            i = 64 * i;
            if ((int)i > ByteCount)
            {
                return false;
            }
            if ((int)i <= 0)
            {
                return bRetCode;
            }

            j = 0;

            // Don't use checksum for sector read

            uint sectorOffset = 0;
            while (j < i)
            {
                // Tell the device we want the next sector
                outBuf[0] = 0x00;
                outBuf[1] = (byte)(cmdTable.command("REQ_SECTOR_READ_NEXT") & 0xff);
                outBuf[2] = (byte)((cmdTable.command("REQ_SECTOR_READ_NEXT") >> 8) & 0xff);
                bRetCode = AppManager.CallatoDeviceInstance.HidSingleWrite();
                if (bRetCode == false)
                    break;
                bRetCode &= AppManager.CallatoDeviceInstance.HidSingleRead();

                if (bRetCode == false)
                    break;
                Array.Copy(inBuf, 1, FlashImage, sectorOffset, 64);
                sectorOffset += 64;
                j += 64;
                if (++progCount >= 32)
                {
                    progCount = 0;
                    ReportProgress(0, (int)j);
                }
            }
            return bRetCode;
        }
        #endregion

        #region DownloadSetup
        /// <summary>
        /// Used only for Code and Bootloader, before any image data is sent.
        /// </summary>
        private bool DownloadSetup()
        {
            uint i;

            i = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_DOWNLOAD_SETUP"), 3000);
            return (i == cmdTable.response("REQ_DOWNLOAD_SETUP"));
        }
        #endregion

        #region DownloadImage
        /// <summary>
        /// If the block write fails, the whole image is sent again with DownloadImage1, which uses
        /// 32-byte packets that the device acknowledges one by one.
        /// </summary>
        private bool DownloadImage()
        {
            bool bRetCode = DownloadData();
            if (!bRetCode)
            {
                bRetCode = DownloadImage1();
            }
            return bRetCode;
        }
        #endregion

        #region DownloadData
        /// <summary>
        /// The block count is ByteCount rounded up to whole 64-byte blocks. For example, 130 bytes
        /// give (129 / 64) + 1 = 3 blocks, so 192 bytes are sent. FlashImage must hold all 192
        /// bytes, or Array.Copy throws ArgumentException. Blocks are written without reading an
        /// acknowledgement, and the method returns the status of the last write.
        /// </summary>
        private bool DownloadData()
        {
            uint i;
            bool bRetCode = false;
            int byteOffset = 0;
            int progCount = 0;
            uint blockCount;

            blockCount = ((ByteCount - 1) / 64) + 1;

            outBuf[0] = 0x00;
            outBuf[3] = (byte)blockCount;
            outBuf[4] = (byte)(blockCount >> 8);
            outBuf[5] = (byte)(blockCount >> 16);
            outBuf[6] = (byte)(blockCount >> 24);
            i = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_BLOCK_WRITE"), 3000);
            if (i != cmdTable.response("REQ_BLOCK_WRITE"))
                return false;

            uint sectorOffset = 0;
            while (byteOffset < ByteCount)
            {
                Array.Copy(FlashImage, sectorOffset, outBuf, 1, 64);
                sectorOffset += 64;
                byteOffset += 64;

                bRetCode = AppManager.CallatoDeviceInstance.HidSingleWrite();
                if (!bRetCode)
                    break;
                if (++progCount >= 32)
                {
                    progCount = 0;
                    ReportProgress(0, byteOffset);
                }
            }
            ReportProgress(0, byteOffset);
            return bRetCode;
        }
        #endregion

        #region DownloadImage1
        /// <summary>
        /// Each packet carries its starting offset in bytes 3-6 and 32 image bytes in bytes 7 to
        /// 38. A packet counts as accepted only when the reply code matches and inBuf[3..6] echoes
        /// that offset. The retry loop runs once because i starts at 1. For 130 bytes, five packets
        /// are sent, covering 160 bytes of FlashImage.
        /// </summary>
        private bool DownloadImage1()
        {
            uint i;
            bool bRetCode = false;
            int j;
            int progCount = 0;
            int offset = 0;


            outBuf[0] = 0x00;
            while (offset < ByteCount)
            {
                outBuf[3] = (byte)offset;
                outBuf[4] = (byte)(offset >> 8);
                outBuf[5] = (byte)(offset >> 16);
                outBuf[6] = (byte)(offset >> 24);
                for (j = 0; j < 32; ++j)
                    outBuf[j + 7] = FlashImage[offset++];
                i = 1;
                do
                {
                    bRetCode = (((AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_DOWNLOAD_PACKET"), 3000) == cmdTable.response("REQ_DOWNLOAD_PACKET"))
                        && inBuf[3] == outBuf[3] && inBuf[4] == outBuf[4] && inBuf[5] == outBuf[5] && inBuf[6] == outBuf[6]));
                    if (bRetCode)
                        break;
                }
                while (--i > 0);

                if (!bRetCode)
                    break;
                if (++progCount >= 32)
                {
                    progCount = 0;
                    ReportProgress(0, offset);
                }
            }
            ReportProgress(0, offset);
            return bRetCode;
        }
        #endregion

        #region CheckRamCrc
        /// <summary>
        /// Asks the device for the CRC of ByteCount rounded up to 32 bytes. For example, 130 bytes
        /// give (129 / 32) + 1 = 5 blocks, so 160 bytes. The device's value in inBuf[3..6] is
        /// compared with the local CRC over the first 160 bytes of FlashImage, so the padding bytes
        /// must match what was sent.
        /// </summary>
        private bool CheckRamCrc()
        {
            uint i;
            bool bStatus = false;

            int inChecksum;
            int outChecksum;
            ReportProgress(0, "Checking RAM CRC");
            uint blockCount = ((ByteCount - 1) / 32) + 1;
            uint blockSize = 32 * blockCount;

            outBuf[0] = 0x00;
            outBuf[3] = (byte)blockSize;
            outBuf[4] = (byte)(blockSize >> 8);
            outBuf[5] = (byte)(blockSize >> 16);
            outBuf[6] = (byte)(blockSize >> 24);
            i = 1;
            do
            {
                bStatus = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_DOWNLOAD_CRC"), 3000) == cmdTable.response("REQ_DOWNLOAD_CRC");
                if (bStatus == true)
                    break;
            }
            while (--i > 0);
            if (bStatus == true)
            {
                outChecksum = (int)AppManager.crcInstance.update_crc(0, FlashImage, (int)blockSize, 0);
                inChecksum = (inBuf[3] + (inBuf[4] << 8) + (inBuf[5] << 16) + (inBuf[6] << 24));
                bStatus = (outChecksum == inChecksum);
            }
            return bStatus;
        }
        #endregion

        #region ProgramFlash
        /// <summary>
        /// The target in outBuf[3] selects what is programmed. The timeout argument is 40000, where
        /// every other command here uses 3000.
        /// </summary>
        private bool ProgramFlash()
        {
            ReportProgress(0, "Programming Flash");
            bool bRetCode;

            outBuf[0] = 0x00;
            outBuf[3] = (byte)DownloadTarget;
            outBuf[4] = 0x00;
            bRetCode = (AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_PROGRAM_FLASH"), 40000) == cmdTable.response("REQ_PROGRAM_FLASH"));
            return (bRetCode);
        }
        #endregion

        #region CheckFlashCrc
        /// <summary>
        /// Succeeds when the reply code is the expected one. No local CRC is compared in this step.
        /// </summary>
        private bool CheckFlashCrc()
        {
            ReportProgress(0, "Checking Flash CRC");
            bool bRetCode;


            bRetCode = (AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_FLASH_CRC"), 3000) == cmdTable.response("REQ_FLASH_CRC"));
            return bRetCode;
        }
        #endregion

        #region ProgramPointer
        /// <summary>
        /// Last step of the Code and Bootloader chain, reached only after the flash CRC check has
        /// passed.
        /// </summary>
        private bool ProgramPointer()
        {
            bool bRetCode;

            bRetCode = (AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_PROGRAM_PTR"), 3000) == cmdTable.response("REQ_PROGRAM_PTR"));
            return bRetCode;
        }
        #endregion
        #region InitializeComponent
        public void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
