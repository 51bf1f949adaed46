/*
 * Builds 512-byte log sectors in memory and checks how the datalog record classes read them and
 * write them out as CSV fields, spreadsheet cells, protobuf messages and export rows. MakeSector
 * writes the shared 52-byte header into a fixed buffer and passes the writer to a payload
 * callback. SurveyPrefix, LocateV5Sector and NewSurveySector supply those payloads, and Text packs
 * strings into fixed-width fields. Csv runs a write callback on an invariant-culture CsvWriter and
 * splits the one line it produces, so the assertions pick columns by position. The payload fields
 * must be written in the order the parsers read them, because each field's byte offset depends on
 * everything written before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CsvHelper;
using dorriFen;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MyLocator3;

namespace MyLocator3.Tests
{
    [TestClass]
    public class RecordTests
    {
        /// <summary>
        /// Every record fills exactly one sector, so in a concatenated log the Nth record starts at
        /// N * Sector.
        /// </summary>
        const int Sector = 512;
        const uint Time = 1700000000; // 14/11/2023 22:13:20 UTC

        /// <summary>One sector: the 52-byte header, then the payload the caller writes.</summary>
        static byte[] MakeSector(logFiles_record_e type, uint logNumber, Action<BinaryWriter> payload)
        {
            // The stream wraps a fixed 512-byte array, so it cannot grow. A payload longer than
            // 460 bytes (512 - 52) throws NotSupportedException instead of producing a longer
            // sector. ToArray always returns all 512 bytes, and any bytes not written stay zero.
            var ms = new MemoryStream(new byte[Sector]);
            var w = new BinaryWriter(ms);
            // The size field is the constant 324 for every record type, whatever the payload
            // length; the header CSV check expects "324".
            w.Write(52u + 272u);
            w.Write(0u);
            w.Write(logNumber);
            // The serial number is NUL-padded to 32 bytes; the header CSV shows it as "ABC123", so
            // the trailing NULs are dropped on output.
            w.Write(Encoding.ASCII.GetBytes("ABC123".PadRight(32, '\0')));
            w.Write(Time);
            w.Write((uint)type);
            payload(w);
            return ms.ToArray();
        }

        /// <summary>Count (stored 0-based), event, survey, utility, survey time and ticks.</summary>
        static void SurveyPrefix(BinaryWriter w, uint storedCount, logFiles_event_e ev)
        {
            // These 28 bytes start every survey payload. The count is written as given and the
            // parsers add one, so a stored 4 prints as "5" and a stored 0 as "1".
            w.Write(storedCount); w.Write((uint)ev); w.Write(3u); w.Write((uint)logFiles_utility_e.Gas); w.Write(Time); w.Write(12345L);
        }

        static byte[] LocateV5Sector(uint storedCount = 4, uint variant = (uint)LocatorVariant.vLoc9800) => MakeSector(logFiles_record_e.LOCATE, 7, w =>
        {
            SurveyPrefix(w, storedCount, logFiles_event_e.User_Log);
            // The 250 is added as milliseconds to the header's seconds: MakePBLog expects Created
            // = 1700000000 * 1000 + 250 = 1700000000250.
            w.Write((ushort)250); w.Write((ushort)0);
            w.Write(new byte[12]);           // view, bargraph mode, target
            w.Write(33000u);                 // frequency
            w.Write(new byte[16]);           // detector, bandwidth, direction method, angle compensation
            // 0x13 sets bits 0, 1 and 4. CSV columns 15 to 19 read these back as True, True,
            // False, False, True.
            w.Write(0x13u);                  // frequency status: LO track, fault find, auto gain
            w.Write(0u);                     // depth status
            // The first float (1.25) is the depth, checked as 4.10105 feet and as DepthMetres. The
            // third (0.125) shows up in the output row.
            w.Write(1.25f); w.Write(0.5f); w.Write(0.125f);
            w.Write(new byte[40]);           // pitch .. pipe diameter
            w.Write(variant);
            w.Write(new byte[12]);           // accessory, DM foot, tall adapter
            // All 24 floats are written, but the protobuf check expects only the first four
            // magnitudes.
            for (int i = 1; i <= 24; i++) w.Write((float)i); // magnitude, aligned, phase, SNR x 6
        });

        /// <summary>A fixed-width text field: the UTF-8 bytes of s, cut or NUL-padded to width.</summary>
        static byte[] Text(string s, int width)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            // Array.Resize cuts by bytes and fills with zeros. A cut can split a multi-byte
            // character, so the tests use strings that fit their widths.
            Array.Resize(ref bytes, width);
            return bytes;
        }

        static byte[] NewSurveySector(string locateName) => MakeSector(logFiles_record_e.NEW_SURVEY, 6, w =>
        {
            SurveyPrefix(w, 0, logFiles_event_e.User_New_Survey);
            w.Write((uint)TicketType.TicketType811); w.Write(99L);
            w.Write(Text("T-1", 31));
            w.Write(Text("E7", 11 + 2));
            w.Write(42L);
            w.Write(Text(locateName, 61));
            w.Write(Text("C9", 51));
        });

        /// <summary>
        /// The split on commas does no unquoting, so the values under test must contain no comma,
        /// quote or line break. TrimEnd removes the record terminator so the last field comes out
        /// clean.
        /// </summary>
        static string[] Csv(Action<CsvWriter> write)
        {
            var sw = new StringWriter();
            var csv = new CsvWriter(sw, CultureInfo.InvariantCulture);
            write(csv);
            csv.NextRecord();
            return sw.ToString().TrimEnd('\r', '\n').Split(',');
        }

        [TestMethod]
        public void Sectors_ParseAndWriteCsv()
        {
            // Three sectors are joined into one array at offsets 0, 512 and 1024. Each parse call
            // below receives its sector's offset.
            byte[] log = NewSurveySector("Main St").Concat(LocateV5Sector()).Concat(MakeSector(logFiles_record_e.GPS_V4, 8, w =>
            {
                SurveyPrefix(w, 0, logFiles_event_e.Auto_Gps);
                w.Write((uint)gps_source_e.BLUETOOTH); w.Write(1u);
                // The nine ints follow the C struct tm order: second 20, minute 13, hour 22, day
                // 14, month 10 counted from zero, years since 1900 (123), weekday, day of year,
                // and DST flag. Together they give the same instant as Time.
                foreach (int tm in new[] { 20, 13, 22, 14, 10, 123, 2, 317, 0 }) w.Write(tm);
                // The 42 becomes the ".042" milliseconds in the printed time. Latitude and
                // longitude are doubles, printed to seven decimals.
                w.Write(42u); w.Write(51.2); w.Write(7.5); w.Write((uint)gps_fixIndicator_e.RTK); w.Write(12u);
            })).ToArray();

            DatalogHeader header = DatalogHeader.FromByteArray(log, 0);
            Assert.AreEqual(logFiles_record_e.NEW_SURVEY, header.type);
            CollectionAssert.AreEqual(new[] { "1", "New Survey", "3", "Gas", "1700000000", "12345", "TicketType811", "99", "T-1", "E7", "42", "Main St", "C9" },
                Csv(csv => DatalogNewSurveyRecordV2.FromByteArray(log, 0).WriteLogData(csv)));
            // A name that fills all 61 bytes with two-byte characters decodes to fewer chars, and
            // is still written whole.
            string fullName = new string('\u00e9', 30) + "x";
            // Thirty two-byte 'é' characters plus 'x' fill exactly 61 bytes, leaving no NUL in the
            // field, yet they decode to only 31 characters.
            DatalogNewSurveyRecordV2 fullSurvey = DatalogNewSurveyRecordV2.FromByteArray(NewSurveySector(fullName), 0);
            Assert.AreEqual(fullName, Csv(csv => fullSurvey.WriteLogData(csv))[11]);
            Assert.AreEqual(fullName, fullSurvey.WriteLogDataXls()[11].CellValue.Text);

            header = DatalogHeader.FromByteArray(log, Sector);
            // With UkDate the time prints day first. The serial's padding NULs and the numeric
            // type code come out as "ABC123" and "LOCATE".
            CollectionAssert.AreEqual(new[] { "324", "0", "7", "ABC123", "14/11/2023 22:13:20", "LOCATE" }, Csv(csv => header.WriteHeader(csv, DatalogDateFormat.UkDate, true)));
            string[] locate = Csv(csv => DatalogLocateRecordV5.FromByteArray(log, Sector).WriteLogData(csv, DatalogDistanceUnits.ukFeet));
            CollectionAssert.AreEqual(new[] { "5", "User Log", "3", "Gas", "1700000000", "12345", "250" }, locate.Take(7).ToArray());
            Assert.AreEqual("33000", locate[10]);
            CollectionAssert.AreEqual(new[] { "True", "True", "False", "False", "True" }, locate.Skip(15).Take(5).ToArray());
            Assert.AreEqual("4.10105", locate[23]); // 1.25 m in feet
            Assert.AreEqual("vLoc3-9800", locate[36]);
            Assert.AreEqual("1", locate[40]);

            header = DatalogHeader.FromByteArray(log, 2 * Sector);
            Assert.AreEqual(logFiles_record_e.GPS_V4, header.type);
            string[] gps = Csv(csv => DatalogGpsRecordV4.FromByteArray(log, 2 * Sector).WriteLogData(csv, DatalogDateFormat.UkDate));
            CollectionAssert.AreEqual(new[] { "1", "Auto GPS", "3", "Gas", "1700000000", "12345", "BLUETOOTH", "True", "14/11/2023 22:13:20.042", "51.2000000", "7.5000000", "RTK", "12" },
                gps.Take(13).ToArray());
        }

        [TestMethod]
        public void DefectMapperV1_XlsHeaderHasOneLabelPerCell()
        {
            // An all-zero sector is enough here, because the test compares only the number of data
            // cells with the number of header labels.
            DatalogDmRecordV1 dm = DatalogDmRecordV1.FromByteArray(new byte[Sector]);
            Assert.AreEqual(dm.WriteLogDataXls(DatalogDistanceUnits.metres).Count, dm.GetHeaderXls("m").Count);
        }

        [TestMethod]
        public void MakePBLog_RoundTripsThroughProtobuf()
        {
            byte[] sector = LocateV5Sector();
            DatalogHeader header = DatalogHeader.FromByteArray(sector);
            PbLog2 pb = DatalogLocateRecordV5.MakePBLog(DatalogLocateRecordV5.FromByteArray(sector), header);

            var ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, pb);
            // The stream must be rewound; otherwise Deserialize starts at the end and returns an
            // empty message.
            ms.Position = 0;
            PbLog2 back = ProtoBuf.Serializer.Deserialize<PbLog2>(ms);

            Assert.AreEqual(Time * 1000UL + 250, back.Created);
            // LogNumber comes from the stored event count (4 + 1), not from the header's log
            // number 7.
            Assert.AreEqual(5u, back.LogNumber);
            Assert.AreEqual(PbHeader.LogType.LogVloc3LocateMk2, back.LogType);
            Assert.AreEqual(33000u, back.locate.FrequencyHz);
            Assert.AreEqual(1.25f, back.locate.DepthMetres);
            Assert.IsTrue(back.locate.FreqFaultFind);
            // The 9800 sends only four valid channels.
            CollectionAssert.AreEqual(new[] { 1f, 2f, 3f, 4f }, back.locate.MagnitudeTeslas);
        }

        [TestMethod]
        public void MakeOutputLog_LocateLogWritesRow()
        {
            byte[] sector = LocateV5Sector();
            var log = new LocateLog();
            // MakeOutputLog fills the LocateLog passed by ref. No GPS record is supplied, so the
            // row's coordinates are left empty.
            DatalogLocateRecordV5.MakeOutputLog(ref log, DatalogLocateRecordV5.FromByteArray(sector), DatalogHeader.FromByteArray(sector), true);

            string[] row = Csv(csv => log.WriteLogData(csv, 1, new List<string>(), new ExportOptions()));

            // No GPS fix: the two coordinate columns stay empty.
            CollectionAssert.AreEqual(new[] { "5", "14/11/2023 22:13:20", "", "", "0.00", "0.00", "0.00", "0.125", "FORWARD", "1.25", "33000", "VECTOR", "PEAK" }, row);
        }

        [TestMethod]
        public void OnlineGeoidModel_ThatCannotBeRead_FailsTheExport()
        {
            var options = new ExportOptions();
            // With the online geoid model on and the model unreadable, the FileLoadException
            // reaches the caller instead of an altitude being written.
            options.advanced.cdnOnline = true;
            var gps = new GpsLog { gpsDataValid = true, latitude = 51.2, longitude = 7.5, altitudeMSLMetres = 100 };
            Assert.ThrowsException<FileLoadException>(() => options.exportAltitudeMetres(gps));
        }

        [TestMethod]
        public void GPSConverter_ConvertsToUtmAndToWkid()
        {
            var gps = new GpsLog { gpsDataValid = true, latitude = 51.2, longitude = 7.5 };
            var options = new ExportOptions();
            options.basic.coords_fmt = DatalogCoordsFormat.CoordsUTM;
            var converter = new GPSConvert.GPSConverter();
            // Worked example: longitude 7.5 gives zone floor((7.5 + 180) / 6) + 1 = 32, and
            // latitude 51.2 falls in band U (48 to 56). Because 7.5 lies west of the zone's
            // central meridian 9, the easting is below 500000. The columns are northing, easting,
            // zone.
            CollectionAssert.AreEqual(new[] { "5673135.24", "395201.31", "32U" }, Csv(csv => converter.writeGps(ref csv, gps, options)));

            options.basic.WKID_selected = true;
            options.basic.wkt = "PROJCS[\"WGS 84 / UTM zone 32N\",GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]],"
                + "PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0],"
                + "PARAMETER[\"central_meridian\",9],PARAMETER[\"scale_factor\",0.9996],PARAMETER[\"false_easting\",500000],PARAMETER[\"false_northing\",0],"
                + "UNIT[\"metre\",1],AUTHORITY[\"EPSG\",\"32632\"]]";
            options.advanced.sourceDatumWkt = ProjNet.CoordinateSystems.GeographicCoordinateSystem.WGS84.WKT;
            // The same point projected through the WKT gives identical coordinates, but the third
            // column becomes the authority code 32632 instead of the zone label.
            CollectionAssert.AreEqual(new[] { "5673135.24", "395201.31", "32632" }, Csv(csv => converter.writeGps(ref csv, gps, options)));
        }

        [TestMethod]
        public void Header_TypeTellsVersionsApart()
        {
            var header = new DatalogHeader();
            // The timezone argument goes into the time column's title; the last title names the
            // record type.
            Assert.AreEqual("Size,Wrap,Log Number,Serial Number,TimeDate(UTC),LOCATE_V4", header.GetHeaderText(logFiles_record_e.LOCATE_V4, "UTC"));
            Assert.IsTrue(header.GetHeaderText(logFiles_record_e.LOCATE, "UTC").EndsWith(",LOCATE"));
            // SURVEY_STATS (31) has no title of its own; WALK_BACK (32) has.
            Assert.IsTrue(header.GetHeaderText(logFiles_record_e.SURVEY_STATS, "UTC").EndsWith(",Unknown"));
            Assert.IsTrue(header.GetHeaderText(logFiles_record_e.WALK_BACK, "UTC").EndsWith(",WALK_BACK"));
        }

        [TestMethod]
        public void EventCounts_AreStoredFromZero()
        {
            byte[] sector = LocateV5Sector(storedCount: 0);
            // PeekEventCount reads the count straight from the raw sector and applies the same +1
            // as the full parse.
            Assert.AreEqual(1u, DatalogLocateRecordV5.PeekEventCount(sector));
            Assert.AreEqual(1u, DatalogLocateRecordV5.FromByteArray(sector).userLogEventCount);
            Assert.AreEqual(logFiles_event_e.User_Log, DatalogLocateRecordV5.PeekEventType(sector));
        }

        [TestMethod]
        public void ErasedSector_ReadsAsFlagsSetAndCountZero()
        {
            byte[] erased = Enumerable.Repeat((byte)0xFF, Sector).ToArray();
            DatalogHeader header = DatalogHeader.FromByteArray(erased);
            // An all-ones first word reads back as size 0x3FF with dontSendToCloud set, so the
            // size does not use the whole word.
            Assert.AreEqual(0x3FFu, header.sizeInBytes);
            Assert.IsTrue(header.dontSendToCloud);
            Assert.AreEqual(uint.MaxValue, (uint)header.type);
            Assert.IsTrue(header.GetHeaderText(header.type, "UTC").EndsWith(",Unknown"));
            // The count wraps from 0xFFFFFFFF + 1 to 0.
            Assert.AreEqual(0u, DatalogWarningsRecordV4.PeekEventCount(erased));
        }

        [TestMethod]
        public void WarningsV1_OneEnabledFlagServesAllFour()
        {
            // WARNINGS_V1 has no survey prefix: its five bytes follow the header directly. The
            // first byte enables all four warnings. The next four are the active flags for
            // overhead cable, swing, shallow and overload, so only swing is active here.
            byte[] sector = MakeSector(logFiles_record_e.WARNINGS_V1, 1, w => w.Write(new byte[] { 1, 0, 1, 0, 0 }));
            PbLog2.Warnings pb = DatalogWarningsRecordV1.MakePBLog(DatalogWarningsRecordV1.FromByteArray(sector), DatalogHeader.FromByteArray(sector));
            Assert.IsTrue(pb.OverheadCableEnabled && pb.SwingEnabled && pb.ShallowEnabled && pb.OverloadEnabled);
            Assert.IsTrue(!pb.OverheadCableActive && pb.SwingActive && !pb.ShallowActive && !pb.OverloadActive);
        }
    }
}
