/*
 * Checks the configuration pages without their screens. Messages are packed into 8192-byte pages
 * that start erased (all 0xff), decoded back and compared field by field, and some pages also go
 * to the simulated locator through LocatorJobTests.Run and come back by Upload. Each test gets a
 * freshly attached locator from AttachLocator, and DetachLocator releases the shared AppManager
 * device afterwards, so no device state carries from one test to the next. Erased, Page and the
 * Hardware, Options and Frequencies builders supply the inputs, and AssertHardware, AssertOptions
 * and AssertFrequencies do the comparing. The frequency table is tested in both its protobuf form
 * and its legacy packed form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dorriFen;
using dorriFen.protobuf;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProtoBuf.gen;
using Locator = SimulatedLocator.SimulatedLocator;

namespace MyLocator3.Tests
{
    /// <summary>
    /// The configuration pages below their screens (which are WPF and do not run here): the page
    /// format of ProtobufSerializer, the frequency table's pack and unpack (FreqTabModel), and pages
    /// written to the simulated locator through the Downloader and read back, as
    /// MainWindow.DownloadPage and UploadPage move them.
    /// </summary>
    [TestClass]
    public class ConfigPageTests
    {
        /// <summary>
        /// Set before every test; in this class the tests reach it only through
        /// AppManager.CallatoDeviceInstance, to which it is attached.
        /// </summary>
        private Locator locator;

        [TestInitialize]
        public void AttachLocator()
        {
            locator = new Locator("3.2.1", "SN1234", LocatorVariant.vLocRTKPro);
            // The locator is attached to the same device object the Downloader jobs run through,
            // so it must be in place before any test starts a transfer.
            AppManager.CallatoDeviceInstance.Attach(locator, (int)ProductID.VLP3_MAIN_PID, "sim");
        }

        [TestCleanup]
        public void DetachLocator()
        {
            // Detach is called only when a device is attached, which covers a test that has
            // already detached it.
            if (AppManager.CallatoDeviceInstance.isDeviceAttached)
                AppManager.CallatoDeviceInstance.Detach();
        }

        /// <summary>A page as the pages hold it before packing: erased flash.</summary>
        private static byte[] Erased(int length = 8192)
        {
            // Every byte is 0xff; pages and read-back buffers start from this, so any byte a
            // message does not reach must still read 0xff afterwards.
            return Enumerable.Repeat((byte)0xff, length).ToArray();
        }

        /// <summary>A message packed into an erased page, as each page's PackData(true) does.</summary>
        private static byte[] Page<T>(T config)
        {
            byte[] page = Erased();
            // The serialized bytes land at offset 0 and the rest of the 8192 bytes stay 0xff; a
            // message longer than the page would make CopyTo throw.
            ProtobufSerializer.ProtoConfigSerialize(config).CopyTo(page, 0);
            return page;
        }

        private static Vloc3HardwareCfg Hardware()
        {
            // AssertHardware compares each of these five fields, so all five are set here.
            return new Vloc3HardwareCfg
            {
                Variant = Variant.VariantVloc3RtkPro,
                AntennaType = Antenna.AntennaRfh1,
                Antenna9800Type = Antenna9800.Antenna9800Unknown,
                Modules = Modules.ModulesCellBt,
                SerialNumber = "SN1234"
            };
        }

        private static Vloc3OptionsCfg Options()
        {
            // The identifier comes from UpdateConfigHeader; PageWithLockout_KeepsHeaderAndLockout
            // checks the shape of its Uuid, and AssertOptions compares that Uuid after each round
            // trip.
            return new Vloc3OptionsCfg
            {
                Identifier = ProtobufSerializer.UpdateConfigHeader(),
                Options = new Vloc3Options { RadioBand = RadioBand.RadioBandUsa, NewSurveyPrompt = true, Nmea0183GnssBt = true, Cam32p8kAgilios = true }
            };
        }

        private static void AssertHardware(Vloc3HardwareCfg expected, Vloc3HardwareCfg actual)
        {
            Assert.IsNotNull(actual);
            Assert.AreEqual(expected.Variant, actual.Variant);
            Assert.AreEqual(expected.AntennaType, actual.AntennaType);
            Assert.AreEqual(expected.Antenna9800Type, actual.Antenna9800Type);
            Assert.AreEqual(expected.Modules, actual.Modules);
            Assert.AreEqual(expected.SerialNumber, actual.SerialNumber);
        }

        private static void AssertOptions(Vloc3OptionsCfg expected, Vloc3OptionsCfg actual)
        {
            Assert.IsNotNull(actual);
            // Only the header's Uuid is compared; options not set in Options(), such as
            // LocateScreenSelect and ObpGuidance, are still compared, so their default values must
            // survive the round trip too.
            Assert.AreEqual(expected.Identifier.Uuid, actual.Identifier.Uuid);
            Assert.AreEqual(expected.Options.RadioBand, actual.Options.RadioBand);
            Assert.AreEqual(expected.Options.NewSurveyPrompt, actual.Options.NewSurveyPrompt);
            Assert.AreEqual(expected.Options.LocateScreenSelect, actual.Options.LocateScreenSelect);
            Assert.AreEqual(expected.Options.Nmea0183GnssBt, actual.Options.Nmea0183GnssBt);
            Assert.AreEqual(expected.Options.ObpGuidance, actual.Options.ObpGuidance);
            Assert.AreEqual(expected.Options.Cam32p8kAgilios, actual.Options.Cam32p8kAgilios);
        }

        [TestMethod]
        public void PageWithLockout_KeepsHeaderAndLockout()
        {
            Vloc3OptionsCfg options = Options();
            // Lowercase hex in 8-4-4-4-12 groups with a 7 leading the third group, the shape of a
            // version 7 UUID.
            StringAssert.Matches(options.Identifier.Uuid, new System.Text.RegularExpressions.Regex("^[0-9a-f]{8}-[0-9a-f]{4}-7[0-9a-f]{3}-[0-9a-f]{4}-[0-9a-f]{12}$"));

            // The page reads [config word:2][message length:4][message], which is where the 6 and
            // the length read from offset 2 come from; a 40-byte message leaves bytes 46 onward
            // erased.
            byte[] page = Page(new Mloc3Options { OptionsConfig = options, Lockout = ConfigLockout.CfgLockoutLevel2 });
            // The message length follows the config word; the rest of the page stays erased.
            Assert.IsTrue(page.Skip(6 + BitConverter.ToInt32(page, 2)).All(b => b == 0xff));
            Mloc3Options withLock = ProtobufSerializer.ProtoConfigDeserialize<Mloc3Options>(page);
            Assert.AreEqual(ConfigLockout.CfgLockoutLevel2, withLock.Lockout);
            AssertOptions(options, withLock.OptionsConfig);
        }

        [TestMethod]
        public void MenuPage_KeepsTheLocateViewNumbering()
        {
            // The locate views use the global LocateView numbering, which is the menu's bit numbers
            // (Classic 1 ... Classic on 5000 6), not PbLog.LocateView's.
            Assert.AreEqual(typeof(global::LocateView), typeof(LocateViewMenu).GetProperty("DefaultSetting").PropertyType);
            LocateViewMenu views = new LocateViewMenu { OnMenu = true, DefaultSetting = global::LocateView.LocateViewClassicOn5000 };
            views.Options.Add(global::LocateView.LocateViewClassic);
            views.Options.Add(global::LocateView.LocateViewClassicOn5000);
            views.DefaultEnableds.Add(global::LocateView.LocateViewClassic);
            Vloc3Menu menu = ProtobufSerializer.ProtoConfigDeserialize<Vloc3MenuCfg>(
                Page(new Vloc3MenuCfg { Menu = new Vloc3Menu { LocateView = views, Walkback = true } })).Menu;
            Assert.IsTrue(menu.Walkback);
            // The int casts compare the stored numbers: ClassicOn5000 reads back as 6, and the
            // option list keeps its order, Classic then ClassicOn5000, as 1 and 6.
            Assert.AreEqual(6, (int)menu.LocateView.DefaultSetting);
            CollectionAssert.AreEqual(new[] { 1, 6 }, menu.LocateView.Options.Select(v => (int)v).ToArray());
            CollectionAssert.AreEqual(new[] { 1 }, menu.LocateView.DefaultEnableds.Select(v => (int)v).ToArray());
        }

        [TestMethod]
        public void ConfigWord_TellsProtobufFromLegacyAndErasedPages()
        {
            // A protobuf page clears bits 15 and 14.
            ushort protobuf = ProtobufSerializer.GetConfigWord(Page(Options()));
            // The expected word has bits 15 and 14 clear and the other fourteen set, so both
            // IsProtobufConfig and IsConfigured accept it.
            Assert.AreEqual(0x3fff, protobuf);
            Assert.IsTrue(ProtobufSerializer.IsProtobufConfig(protobuf));
            Assert.IsTrue(ProtobufSerializer.IsConfigured(protobuf));

            // A legacy page starts with 0xFFFE (bytes FE FF), which keeps bit 15 set.
            byte[] legacy = Erased();
            legacy[0] = 0xfe;
            // Bytes FE FF reading as 0xfffe show that the word is taken low byte first.
            ushort legacyWord = ProtobufSerializer.GetConfigWord(legacy);
            Assert.AreEqual(0xfffe, legacyWord);
            Assert.IsFalse(ProtobufSerializer.IsProtobufConfig(legacyWord));

            // Erased flash is neither protobuf nor configured, and holds no message.
            byte[] erased = Erased();
            ushort erasedWord = ProtobufSerializer.GetConfigWord(erased);
            // 0xffff fails IsConfigured, which tells a never-written page from a configured one;
            // deserializing such a page gives null rather than a default message.
            Assert.AreEqual(0xffff, erasedWord);
            Assert.IsFalse(ProtobufSerializer.IsProtobufConfig(erasedWord));
            Assert.IsFalse(ProtobufSerializer.IsConfigured(erasedWord));
            Assert.IsNull(ProtobufSerializer.ProtoConfigDeserialize<Vloc3OptionsCfg>(erased));

            // A zeroed word passes both tests, which is why every page also asks for a non-zero
            // word before it reads a message.
            Assert.IsTrue(ProtobufSerializer.IsProtobufConfig(0) && ProtobufSerializer.IsConfigured(0));
        }

        [TestMethod]
        public void ProtobufPage_WrittenToTheLocator_ReadsBackAsTheSameSettings()
        {
            Vloc3OptionsCfg options = Options();
            Assert.IsTrue(LocatorJobTests.Run(d => d.Download(Page(options), DOWNLOAD_TARGET.GeographicOptions)));

            byte[] back = Erased();
            // back starts erased, so any byte the Upload leaves untouched still reads as blank
            // flash rather than zero.
            Assert.IsTrue(LocatorJobTests.Run(d => d.Upload(back, DOWNLOAD_TARGET.GeographicOptions)));
            ushort word = ProtobufSerializer.GetConfigWord(back);
            // These are the three checks a page makes before it reads a message; the non-zero test
            // is needed because a zeroed word passes the first two.
            Assert.IsTrue(ProtobufSerializer.IsProtobufConfig(word) && ProtobufSerializer.IsConfigured(word) && word != 0);
            AssertOptions(options, ProtobufSerializer.ProtoConfigDeserialize<Vloc3OptionsCfg>(back));
        }

        /// <summary>Three rows of a frequency table, set through the properties the grid edits.</summary>
        private static List<FrequencyTabItem> Frequencies()
        {
            // Status is set to the erased word before the flags, and the flags then change single
            // settings. For example, radio keeps its menu entry from the erased word but has onKey
            // turned off, so it packs with OnMenu true and OnFKey false.
            FrequencyTabItem power = new FrequencyTabItem { theFrequency = 50, englishText = "Power" };
            power.Status = 0xffffffff;      // an erased word: on menu and key, no options
            power.myFreqMode = power.FreqModes[1];
            power.sis = true;

            FrequencyTabItem radio = new FrequencyTabItem { theFrequency = 15000, englishText = "Radio 15k" };
            radio.Status = 0xffffffff;
            radio.onKey = false;
            // The list indexes chosen here map to the values FrequencyTable_PacksToProtobufFields
            // expects: FreqModes[2] to DetectorModeRadio and BandWidths[4] to BandwidthNarrow.
            radio.myFreqMode = radio.FreqModes[2];
            radio.myBandwidth = radio.BandWidths[4];
            radio.sd = true;
            radio.ff = true;
            radio.loTrack = true;

            FrequencyTabItem sonde = new FrequencyTabItem { theFrequency = 33000, englishText = "Sonde 33k" };
            sonde.Status = 0xffffffff;
            sonde.onMenu = false;
            sonde.onKey = false;
            sonde.myFreqMode = sonde.FreqModes[3];
            // BandWidths[1] is the choice expected to pack as BandwidthExtraWide.
            sonde.myBandwidth = sonde.BandWidths[1];
            // sonde is off both menu and key and sets sondeOnly and txLinkPassive, which are
            // checked after packing as SondeOnly and TxLinkPassive.
            sonde.sondeOnly = true;
            sonde.txLinkPassive = true;
            return new List<FrequencyTabItem> { power, radio, sonde };
        }

        private static void AssertFrequencies(IList<FrequencyTabItem> expected, IList<FrequencyTabItem> actual)
        {
            // Rows must match in count and order; only the frequency, text, Status, onMenu and
            // bandwidth are compared, and the row index in the Status message shows where a
            // mismatch is.
            Assert.AreEqual(expected.Count, actual.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                Assert.AreEqual(expected[i].theFrequency, actual[i].theFrequency);
                Assert.AreEqual(expected[i].englishText, actual[i].englishText);
                Assert.AreEqual(expected[i].Status, actual[i].Status, "status of row " + i);
                Assert.AreEqual(expected[i].onMenu, actual[i].onMenu);
                Assert.AreEqual(expected[i].myBandwidth, actual[i].myBandwidth);
            }
        }

        [TestMethod]
        public void FrequencyTable_PacksToProtobufFields()
        {
            List<FrequencyTabItem> rows = Frequencies();
            Vloc3FreqTableCfg table = FreqTabModel.ToPB(rows);
            // Frequencies[1] is the radio row, because ToPB keeps the list order of Frequencies().
            Vloc3Frequency radio = table.FreqTable.Frequencies[1];
            // FrequencyHz is unsigned, so the expected value is written as a uint and AreEqual
            // compares like types.
            Assert.AreEqual(15000u, radio.FrequencyHz);
            Assert.AreEqual(PbLog.DetectorMode.DetectorModeRadio, radio.DetectorMode);
            Assert.AreEqual(PbLog.FilterBandwidth.BandwidthNarrow, radio.FilterBandwidth);
            Assert.AreEqual(PbLog.DirectionMethod.DirectionMethodSd1, radio.DirectionMethod);
            Assert.IsTrue(radio.OnMenu && !radio.OnFKey && radio.FaultFind && radio.LocalOscTracking);
            // power's sis flag packs as DirectionMethodSis, and radio's sd flag as
            // DirectionMethodSd1.
            Assert.AreEqual(PbLog.DirectionMethod.DirectionMethodSis, table.FreqTable.Frequencies[0].DirectionMethod);
            Vloc3Frequency sonde = table.FreqTable.Frequencies[2];
            Assert.IsTrue(!sonde.OnMenu && sonde.SondeOnly && sonde.TxLinkPassive);
            Assert.AreEqual(PbLog.FilterBandwidth.BandwidthExtraWide, sonde.FilterBandwidth);

            List<FrequencyTabItem> back = new List<FrequencyTabItem>();
            // The table goes through a whole page and back before FromPB, so this also covers the
            // page format, not only the field mapping.
            FreqTabModel.FromPB(ProtobufSerializer.ProtoConfigDeserialize<Vloc3FreqTableCfg>(Page(table)), back);
            AssertFrequencies(rows, back);
        }

        [TestMethod]
        public void LegacyFrequencyTable_WrittenToTheLocator_ReadsBackAsTheSameRows()
        {
            List<FrequencyTabItem> rows = Frequencies();
            byte[] page = Erased();
            // Pack writes the legacy layout, whose first word IsProtobufConfig rejects; that word
            // is what separates this page from a protobuf one.
            FreqTabModel.Pack(rows, page);
            Assert.IsFalse(ProtobufSerializer.IsProtobufConfig(ProtobufSerializer.GetConfigWord(page)));
            Assert.IsTrue(LocatorJobTests.Run(d => d.Download(page, DOWNLOAD_TARGET.FrequencyTable)));

            byte[] back = Erased();
            Assert.IsTrue(LocatorJobTests.Run(d => d.Upload(back, DOWNLOAD_TARGET.FrequencyTable)));
            List<FrequencyTabItem> read = new List<FrequencyTabItem>();
            FreqTabModel.Unpack(back, read);
            AssertFrequencies(rows, read);

            // An erased page holds no table.
            FreqTabModel.Unpack(Erased(), read);
            // read still held three rows from the Unpack above, so a count of 0 also shows that
            // Unpack empties the list it fills.
            Assert.AreEqual(0, read.Count);
        }

        [TestMethod]
        public void AllPagesImage_WritesEachPageToTheLocator()
        {
            // ConfigImage.Add takes the pages, which are WPF controls, so the image is laid out
            // here as Add lays it out: per page [target:4][length:4][data].
            byte[] hardware = ProtobufSerializer.ProtoConfigSerialize(Hardware());
            byte[] options = ProtobufSerializer.ProtoConfigSerialize(Options());
            ConfigImage image = new ConfigImage();
            foreach (var page in new[] { Tuple.Create(DOWNLOAD_TARGET.HardwareConfig, hardware), Tuple.Create(DOWNLOAD_TARGET.GeographicOptions, options) })
            {
                // The target enum goes in as its low byte, followed by three zero bytes. For a
                // 30-byte hardware message starting at Length 0, the target sits at 0, the length
                // at 4 and the data at 8 to 37, and Length becomes 38, where the options entry
                // starts.
                image.MemoryImage[image.Length] = (byte)page.Item1;
                Array.Clear(image.MemoryImage, image.Length + 1, 3);
                BitConverter.GetBytes(page.Item2.Length).CopyTo(image.MemoryImage, image.Length + 4);
                page.Item2.CopyTo(image.MemoryImage, image.Length + 8);
                image.Length += 8 + page.Item2.Length;
            }

            // One job writes both pages from the single image.
            Assert.IsTrue(LocatorJobTests.Run(d => d.Download(image)));
            // Read back as MainWindow.UploadPage reads a page; the tail past each page reads erased.
            byte[] hardwareBack = new byte[8192], optionsBack = new byte[8192];
            Assert.IsTrue(LocatorJobTests.Run(d => d.Upload(hardwareBack, DOWNLOAD_TARGET.HardwareConfig)));
            Assert.IsTrue(LocatorJobTests.Run(d => d.Upload(optionsBack, DOWNLOAD_TARGET.GeographicOptions)));
            // Only the message lengths are compared, because each page is read into a whole
            // 8192-byte buffer.
            CollectionAssert.AreEqual(hardware, hardwareBack.Take(hardware.Length).ToArray());
            CollectionAssert.AreEqual(options, optionsBack.Take(options.Length).ToArray());
            // The read-back buffers start as zeros, so the 0xff past the options bytes must come
            // from the locator, not from the buffer.
            Assert.AreEqual(0xff, optionsBack[options.Length]);
            // Deserializing the whole buffer, with the tail past the message included, must still
            // give back the hardware fields.
            AssertHardware(Hardware(), ProtobufSerializer.ProtoConfigDeserialize<Vloc3HardwareCfg>(hardwareBack));
        }
    }
}
