/*
 * Runs the locator's USB jobs against a simulated locator attached to AppManager's shared device:
 * configuration pages, datalog sectors, firmware images, the clock and failure cases. Run is the
 * common driver: it starts one Downloader job, blocks until the job's completion event fires and
 * reports success, and ConfigPageTests uses it as well. Each test gets a fresh locator from
 * AttachLocator, so settings such as CorruptNextBlock or PacketDownloadOnly apply only to the test
 * that sets them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using dorriFen;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Locator = SimulatedLocator.SimulatedLocator;

namespace MyLocator3.Tests
{
    /// <summary>
    /// The locator's USB jobs, run through AppManager's device portal and the Downloader as the
    /// program joins them, with the simulated locator handed in as the HID report stream.
    /// </summary>
    [TestClass]
    public class LocatorJobTests
    {
        private Locator locator;

        [TestInitialize]
        public void AttachLocator()
        {
            locator = new Locator("3.2.1", "SN1234", LocatorVariant.vLocPro3);
            AppManager.CallatoDeviceInstance.Attach(locator, (int)ProductID.VLP3_MAIN_PID, "sim");
        }

        [TestCleanup]
        public void DetachLocator()
        {
            // The guard is there because NoDeviceAttached_JobFailsWithoutHanging detaches the
            // device during the test.
            if (AppManager.CallatoDeviceInstance.isDeviceAttached)
                AppManager.CallatoDeviceInstance.Detach();
        }

        /// <summary>Runs one Downloader job and waits for its end; true when it succeeded.</summary>
        internal static bool Run(Action<Downloader> start)
        {
            Downloader downloader = new Downloader();
            bool result = false;
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler is attached before start runs, so a job that finishes at once still
            // signals. Success needs both no error and a true Result, and the cast is reached only
            // when Error is null.
            downloader.RunWorkerCompleted += (s, e) => { result = e.Error == null && (bool)e.Result; done.Set(); };
            start(downloader);
            // A job that never completes fails the test after 60 s instead of blocking the run;
            // result is read only after the event, once the handler has set it.
            Assert.IsTrue(done.WaitOne(60000), "transfer hung");
            return result;
        }

        private static byte[] Page()
        {
            // 1024 bytes: the first 700 follow i*7 cut to a byte (i = 40 gives 280, stored as 24)
            // and the rest stay 0xff, so both the data and the erased tail must survive the round
            // trip.
            byte[] page = Enumerable.Repeat((byte)0xff, 1024).ToArray();
            for (int i = 0; i < 700; i++)
                page[i] = (byte)(i * 7);
            return page;
        }

        [TestMethod]
        public void ConfigPage_WrittenWithDownload_ReadsBackWithUpload()
        {
            byte[] page = Page();
            Assert.IsTrue(Run(d => d.Download(page, DOWNLOAD_TARGET.GeographicOptions)));

            byte[] back = Enumerable.Repeat((byte)0xff, 1024).ToArray();
            Assert.IsTrue(Run(d => d.Upload(back, DOWNLOAD_TARGET.GeographicOptions)));
            // All 1024 bytes are compared, so the upload must return the pattern and the 0xff tail
            // exactly.
            CollectionAssert.AreEqual(page, back);
        }

        [TestMethod]
        public void DatalogSectors_ReadBySector_MatchWhatTheLocatorHolds()
        {
            byte[] flash = new byte[5 * 512];
            // Seed 1 makes the five 512-byte sectors the same on every run.
            new Random(1).NextBytes(flash);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, flash);
            locator.LoadDatalog(path);

            byte[] buffer = new byte[128 * 512];
            // Sectors 2 to 4 start at byte 2 * 512 = 1024 of the file, hence Skip(1024) and 3 *
            // 512 bytes compared.
            Assert.IsTrue(Run(d => d.Upload(buffer, 2, 3)));
            CollectionAssert.AreEqual(flash.Skip(1024).ToArray(), buffer.Take(3 * 512).ToArray());
            // A sector past the written flash reads erased.
            Assert.IsTrue(Run(d => d.Upload(buffer, 5, 1)));
            // Sector 5 is one past the five loaded; only the first 512 bytes of the buffer hold
            // it.
            Assert.IsTrue(buffer.Take(512).All(b => b == 0xff));
        }

        [TestMethod]
        public void DatalogSectors_HoldTheirRecordCrc_UnlessDamagedOrErased()
        {
            // Two records: header size word (the first with its no-cloud bit set), data, then the
            // CRC-32 of everything before it.
            byte[] flash = new byte[2 * 512];
            new Random(2).NextBytes(flash);
            // Each record is 84 bytes: the CRC covers the first 80 and is stored at offsets 80 to
            // 83.
            const int size = 52 + 28 + 4;
            for (int at = 0; at < flash.Length; at += 512)
            {
                BitConverter.GetBytes((uint)size | (at == 0 ? 0x400u : 0)).CopyTo(flash, at);
                // update_crc starts from 0 and runs over size - 4 bytes from the record's own
                // offset.
                BitConverter.GetBytes(AppManager.crcInstance.update_crc(0, flash, size - 4, at)).CopyTo(flash, at + size - 4);
            }
            // Byte 60 of the second record lies inside its CRC-covered 80 bytes, so that record's
            // stored CRC no longer matches.
            flash[512 + 60] ^= 1;
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, flash);
            locator.LoadDatalog(path);

            byte[] buffer = new byte[128 * 512];
            // Three sectors are read though only two were loaded; the third must come back erased.
            Assert.IsTrue(Run(d => d.Upload(buffer, 0, 3)));
            Assert.IsTrue(DatalogHeader.CrcValid(buffer, 0));
            Assert.IsFalse(DatalogHeader.CrcValid(buffer, 512), "a damaged record passed");
            Assert.IsFalse(DatalogHeader.CrcValid(buffer, 1024), "an erased sector passed");
        }

        private static LdrImage LdrFile(int length)
        {
            string path = Path.GetTempFileName();
            // Each line holds one hex byte, i*3 cut to a byte: i = 100 gives 300, written as 0x2C.
            File.WriteAllLines(path, Enumerable.Range(0, length).Select(i => "0x" + ((byte)(i * 3)).ToString("X2")));
            LdrImage image = new LdrImage();
            using (StreamReader reader = new StreamReader(path))
                Assert.IsTrue(image.ReadFromStream(reader, false));
            return image;
        }

        [TestMethod]
        public void LdrImage_Flashes_AndTheLocatorHoldsIt()
        {
            LdrImage image = LdrFile(1000);
            Assert.IsTrue(Run(d => d.Download(image, false)));
            // The whole image must equal what the locator stored under Code.
            CollectionAssert.AreEqual(image.MemoryImage, locator.Firmware[DOWNLOAD_TARGET.Code]);
        }

        [TestMethod]
        public void OlderLocator_FirmwareFallsBackToPacketDownload()
        {
            locator.PacketDownloadOnly = true;
            LdrImage image = LdrFile(1000);
            Assert.IsTrue(Run(d => d.Download(image, true)));
            // With PacketDownloadOnly set, the image is expected in the Bootloader slot, and only
            // the first 1024 bytes of each side are compared.
            CollectionAssert.AreEqual(image.MemoryImage.Take(1024).ToArray(), locator.Firmware[DOWNLOAD_TARGET.Bootloader].Take(1024).ToArray());
        }

        [TestMethod]
        public void Clock_SetAndReadBack()
        {
            usbGenericHidCommunications.usbCallatoDevice device = AppManager.CallatoDeviceInstance;
            uint seconds = 1700000000;
            BitConverter.GetBytes(seconds).CopyTo(device.outputBuffer, 3);
            Assert.AreEqual(cmdTable.response("REQ_SET_RTC"), device.HidUniversalCommand(cmdTable.command("REQ_SET_RTC"), 3000));
            Assert.AreEqual(cmdTable.response("REQ_GET_RTC"), device.HidUniversalCommand(cmdTable.command("REQ_GET_RTC"), 3000));
            // The 2-second delta lets the clock tick between setting and reading.
            Assert.AreEqual(seconds, BitConverter.ToUInt32(device.inputBuffer, 3), 2.0);
        }

        [TestMethod]
        public void CrcMismatch_MakesTheTransferFail()
        {
            locator.CorruptNextBlock = true;
            // The corrupted block makes the job report failure, and the page must not have been
            // stored at all.
            Assert.IsFalse(Run(d => d.Download(Page(), DOWNLOAD_TARGET.FrequencyTable)));
            Assert.IsFalse(locator.Pages.ContainsKey(DOWNLOAD_TARGET.FrequencyTable));
        }

        [TestMethod]
        public void UnknownCommand_GetsRpyError()
        {
            Assert.AreEqual(0x2114u, AppManager.CallatoDeviceInstance.HidUniversalCommand(0x7777, 3000));
        }

        [TestMethod]
        public void NoDeviceAttached_JobFailsWithoutHanging()
        {
            AppManager.CallatoDeviceInstance.Detach();
            Assert.IsFalse(AppManager.CallatoDeviceInstance.isDeviceAttached);
            // With no device attached, the job must end with false within Run's 60 s wait, and a
            // plain HID read must fail as well.
            Assert.IsFalse(Run(d => d.Download(Page(), DOWNLOAD_TARGET.FrequencyTable)));
            Assert.IsFalse(AppManager.CallatoDeviceInstance.HidSingleRead());
        }
    }
}
