/*
 * Decodes the fixed header at the start of a datalog sector from raw bytes and renders it for
 * export. FromByteArray unpacks the fields into a DatalogHeader; WriteHeader and WriteHeaderXls
 * emit its six values as a CSV row or as spreadsheet cells, while GetHeaderText and GetHeaderXls
 * build the matching six-column title row, so each pair must keep the same column order. Both
 * writers get their timestamp from GetHeaderDateTime. CrcValid checks a raw sector's trailing
 * checksum, and DatalogHeaderSize gives the marshalled header length.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Data;
using System.Globalization;
using CsvHelper;
using DocumentFormat.OpenXml.Spreadsheet;

namespace dorriFen
{
    /// <summary>
    /// Pack = 1 with an Ansi char set marshals serialNumber as 32 single bytes with no padding
    /// between fields, which the size DatalogHeaderSize computes depends on.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DatalogHeader
    {
        /// <summary>
        /// Holds only the low 10 bits of the first word, so it ranges from 0 to 1023.
        /// </summary>
        public UInt32 sizeInBytes;
        public UInt32 logWrapCount;
        public UInt32 logNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] serialNumber;
        public UInt32 timeDate;

        public logFiles_record_e type;
        public bool dontSendToCloud;
        /// <summary>
        /// The header layout version. The 52-byte header read by FromByteArray carries none, so it
        /// reads 0; as a property it adds nothing to the size DatalogHeaderSize takes.
        /// </summary>
        public UInt32 version { get { return 0; } }

        /// <summary>
        /// Reads 52 bytes starting at index, each UInt32 in the machine's byte order through
        /// BitConverter; it throws if the array ends before those bytes.
        /// </summary>
        public static DatalogHeader FromByteArray(byte[] ba, int index = 0)
        {
            int b = index;
            DatalogHeader parsedHeader;
            parsedHeader = new DatalogHeader();
            UInt32 sizeAndDontSendToCloud = BitConverter.ToUInt32(ba, b);
            b += 4;
            // The first word packs two fields; for example 0x00000520 gives size 0x120 (288) and,
            // since bit 10 (0x400) is set, dontSendToCloud true.
            parsedHeader.sizeInBytes = (sizeAndDontSendToCloud & 0x3FF);
            parsedHeader.dontSendToCloud = ((sizeAndDontSendToCloud & (1 << 10)) == (1<<10));
            parsedHeader.logWrapCount = (BitConverter.ToUInt32(ba, b));
            b += 4;
            parsedHeader.logNumber = (BitConverter.ToUInt32(ba, b));
            b += 4;
            // All 32 characters are kept, trailing NULs included; the writers cut the text at the
            // first NUL.
            parsedHeader.serialNumber = Encoding.ASCII.GetString(ba, b, 32).ToCharArray();
            b += 32;
            parsedHeader.timeDate = (BitConverter.ToUInt32(ba, b));
            b += 4;
            // The cast does not check that the value is a named member of the enum, so
            // type.ToString() in the writers may print a bare number.
            parsedHeader.type = (logFiles_record_e)BitConverter.ToUInt32(ba, b);
            b += 4;

            return parsedHeader;
        }


        /// <summary>
        /// Writes the six header fields onto the current CSV row without ending it, in the same
        /// order as the titles from GetHeaderText.
        /// </summary>
        public void WriteHeader(CsvWriter csv, DatalogDateFormat fmt, bool utc)
        {
            //first write out datalog header information
            CultureInfo iv = new CultureInfo("en-us", true);
            DateTime headerTimeDate = GetHeaderDateTime(utc);
            DataLogDate datalogDate = new DataLogDate(fmt);
            csv.WriteField(sizeInBytes.ToString(iv));
            csv.WriteField(logWrapCount.ToString(iv));
            csv.WriteField(logNumber.ToString(iv));
            // Uses only the characters before the first NUL so the padding in the 32-character
            // buffer does not reach the output.
            csv.WriteField(new string(serialNumber, 0, Array.IndexOf(serialNumber, '\0')));
            // The time part comes from TimeSpan.ToString; timeDate holds whole seconds, so it
            // reads like 13:05:09 with no fraction.
            csv.WriteField(datalogDate.getDateStr(headerTimeDate) + " " + headerTimeDate.TimeOfDay.ToString());
            csv.WriteField(type.ToString());
        }

        /// <summary>
        /// Returns six cells in GetHeaderXls column order; they carry no cell references, so the
        /// caller places them in a row.
        /// </summary>
        public DocumentFormat.OpenXml.Spreadsheet.Cell[] WriteHeaderXls(DatalogDateFormat fmt, bool utc)
        {
            //first write out datalog header information
            DocumentFormat.OpenXml.Spreadsheet.Cell[] cells = new DocumentFormat.OpenXml.Spreadsheet.Cell[6];
            DateTime headerTimeDate = GetHeaderDateTime(utc);
            DataLogDate datalogDate = new DataLogDate(fmt);
            CultureInfo enUS = new CultureInfo("en-us", true);
            cells[0] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(sizeInBytes.ToString(enUS)),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
            };

            cells[1] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(logWrapCount.ToString(enUS)),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
            };

            cells[2] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(logNumber.ToString(enUS)),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
            };

            cells[3] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(new string(serialNumber, 0, Array.IndexOf(serialNumber, '\0'))),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
            };

            cells[4] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(datalogDate.getDateStr(headerTimeDate) + " " + headerTimeDate.TimeOfDay.ToString()),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
            };

            cells[5] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(type.ToString()),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
            };

            return cells;
        }

        public DateTime GetHeaderDateTime(bool utc)
        {
            // timeDate counts seconds since 1970-01-01; for example 86400 becomes 864,000,000,000
            // ticks, which added to the epoch gives 1970-01-02 00:00:00.
            Int64 rawHeaderTimeDate = ((Int64)timeDate * TimeSpan.TicksPerSecond);
            DateTime unixEpoch = new DateTime(1970, 1, 1);
            DateTime decodedTime = new DateTime(rawHeaderTimeDate + unixEpoch.Ticks);

            if (utc)
            {
                return decodedTime;
            }
            // The decoded DateTime has Unspecified kind, which ToLocalTime treats as UTC, so this
            // shifts it by the machine's local offset.
            return decodedTime.ToLocalTime();
        }

        /// <summary>
        /// Builds the comma-separated title row; timeRef is placed in the time column title, e.g.
        /// "UTC" gives TimeDate(UTC).
        /// </summary>
        public string GetHeaderText(logFiles_record_e logType, string timeRef)
        {
            string returnString = "Size,Wrap,Log Number,Serial Number,";
            returnString += string.Format("TimeDate({0}),", timeRef);
            string headerType = "Unknown";
            // Only values up to 30 and WALK_BACK are named; any other value is labelled Unknown
            // rather than printed as a number.
            if ((uint)logType <= 30 || logType == logFiles_record_e.WALK_BACK)
            {
                headerType = logType.ToString();
            }
            returnString += headerType;
            return returnString;
        }

        /// <summary>
        /// Same titles as GetHeaderText, one per cell, all typed as strings.
        /// </summary>
        public DocumentFormat.OpenXml.Spreadsheet.Cell[] GetHeaderXls(logFiles_record_e logType, string timeRef)
        {
            DocumentFormat.OpenXml.Spreadsheet.Cell[] cells = new DocumentFormat.OpenXml.Spreadsheet.Cell[6];
            string headerType = "Unknown";
            if ((uint)logType <= 30 || logType == logFiles_record_e.WALK_BACK)
            {
                headerType = logType.ToString();
            }
            
            cells[0] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Size"),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
            };

            cells[1] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Wrap"),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
            };

            cells[2] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Log Number"),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
            };

            cells[3] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Serial Number"),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
            };

            cells[4] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(string.Format("TimeDate({0})", timeRef)),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
            };

            cells[5] = new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(headerType),
                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
            };
            
            return cells;
        }

        /// <summary>
        /// True when the log sector at index holds its CRC: the header's size counts the used
        /// bytes of the sector, the last 4 of which are the CRC-32 (little-endian) of the bytes
        /// before them. An erased sector (size 0x3FF) fails.
        /// </summary>
        public static bool CrcValid(byte[] ba, int index)
        {
            // Reads the same 10-bit size field that FromByteArray decodes.
            int size = (int)(BitConverter.ToUInt32(ba, index) & 0x3FF);
            // Below 4 there is no room for the CRC, and above 512 the size runs past the sector.
            if (size < 4 || size > 512)
                return false;
            // For size 100 the stored CRC is read from index + 96 and compared with the CRC
            // computed over the 96 bytes before it.
            return BitConverter.ToUInt32(ba, index + size - 4) == AppManager.crcInstance.update_crc(0, ba, size - 4, index);
        }
    }

    /// <summary>
    /// Supplies the byte length of DatalogHeader, computed once in the static constructor.
    /// </summary>
    sealed class DatalogHeaderSize
    {
        public static int _size;
        static DatalogHeaderSize()
        {
            // The marshalled layout counts dontSendToCloud as a separate bool, which marshals as a
            // 4-byte BOOL by default; that bool's size is subtracted because its flag travels in
            // the size word.
            _size = Marshal.SizeOf(typeof(DatalogHeader)) - Marshal.SizeOf(typeof(bool));
        }
        public static int Size
        {
            get { return _size; }
        }
    }
}
