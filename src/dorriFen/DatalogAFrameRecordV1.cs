/*
 * Decodes fixed-size A-frame records from a datalog byte array and re-emits each one as a protobuf
 * message, a CSV row or a spreadsheet row. FromByteArray and the two Peek helpers read little
 * blocks of 4-byte words that start right after the datalog header, turning the stored 0-based
 * event count into a 1-based one. The decoded struct is then passed to MakePBLog, or has
 * WriteLogData or WriteLogDataXls called on it. Header methods and row writers must keep the same
 * fifteen columns in the same order, or the columns shift under the wrong labels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// The layout attributes only describe field order for marshalling; FromByteArray does not use
    /// them and reads each field itself, one 4-byte word at a time.
    /// </summary>
    [StructLayout ( LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi )]
    public struct DatalogAFrameRecordV1   // 0x2c bytes
    {
        /// <summary>
        /// Holds the 1-based count once FromByteArray has added one to the stored value.
        /// </summary>
        public uint userLogEventCount;

        logFiles_event_e logEvent;
        locateView_e locateView;
        public uint frequencyHz;
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;
        directionMethod_e directionMethod;
        uint frequencyStatus; // Container for boolean fields below
        bool loTrack;
        bool faultFind;
        bool narrowbandOverride;
        bool sisReject;
        bool autoGainSwitch;

        public float dBuV;
        public direction_e direction;
        uint batteryPercent;



        #region ProtobufSupport
        /// <summary>
        /// Convert the datalog BLog frame structure to the ProtobufNet frame structure.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public static PbAFrame MakePBLog ( DatalogAFrameRecordV1 v1, DatalogHeader header )
        {
            // The struct is passed by value, so building the message never changes the caller's
            // record.
            PbAFrame protoBufMessage = new PbAFrame ();

            protoBufMessage.a_frame = new PbAFrame.AFrame ();

            // The header time is scaled by 1000 before storing, so a header value of 5 gives
            // Created = 5000.
            protoBufMessage.Created = header.timeDate * 1000;
            // This is already 1-based when the record came from FromByteArray, so a stored 0
            // becomes LogNumber 1.
            protoBufMessage.LogNumber = v1.userLogEventCount;
            protoBufMessage.LogType = PbHeader.LogType.LogVloc3AFrame;
            protoBufMessage.a_frame.View = ConvertPb.locateViewToPb ( v1.locateView );
            protoBufMessage.a_frame.FrequencyHz = v1.frequencyHz;
            protoBufMessage.a_frame.DetectorMode = ConvertPb.detectorModeToPb ( v1.detectorMode );
            protoBufMessage.a_frame.FilterBandwidth = ConvertPb.filterBandwidthToPb ( v1.bandwidth );
            protoBufMessage.a_frame.DirectionMethod = ConvertPb.directionMethodToPb ( v1.directionMethod );
            protoBufMessage.a_frame.freqLOtracking = v1.loTrack;
            protoBufMessage.a_frame.FreqFaultFind = v1.faultFind;
            protoBufMessage.a_frame.FreqAutoHardwareGain = v1.autoGainSwitch;
            protoBufMessage.a_frame.dBuV = v1.dBuV;
            protoBufMessage.a_frame.Direction = ConvertPb.directionToPb ( v1.direction );
            protoBufMessage.a_frame.BatteryPercent = v1.batteryPercent;

            return protoBufMessage;
        }

        #endregion         


        #region ByteArrayExtraction

        /// <summary>
        /// Returns the event count located at this record index in the byte array.
        /// Useful for navigating Blog frames.
        /// </summary>
        /// <param name="ba">must be the entire A frame Blog file byte array's</param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static uint PeekEventCount ( byte [] ba, int index = 0 )
        {
            // index is added as a plain byte count after the header, not scaled by the record
            // length, so index 0 reads the first word after the header.
            int loc = DatalogHeaderSize.Size + index;   // starting from beginning of record
            // The stored count is 0-based; adding one matches FromByteArray. A stored
            // uint.MaxValue wraps to 0 in the default unchecked context. BitConverter throws if
            // fewer than four bytes remain at loc.
            return BitConverter.ToUInt32 ( ba, loc ) + 1;
        }

        // Index is 0 based
        public static logFiles_event_e PeekEventType ( byte [] ba, int index = 0 )
        {
            // The event type is the second word of a record, so it sits four bytes past the count.
            int loc = DatalogHeaderSize.Size + index + 4;  // starting from beginning of record, skip event count
            return (logFiles_event_e) BitConverter.ToUInt32 ( ba, loc );
        }


        /// <summary>
        /// Extract packed c struct records from the byte array
        /// </summary>
        /// <param name="ba"></param>
        /// <param name="index">0 based</param>
        /// <returns></returns>
        public static DatalogAFrameRecordV1 FromByteArray ( byte [] ba, int index = 0 )
        {
            DatalogAFrameRecordV1 rec = new DatalogAFrameRecordV1 ();

            // Each read below advances loc by four, so a record uses 11 words, or 44 bytes, which
            // matches the 0x2c size noted on the struct. The order of the reads must follow the
            // stored layout exactly.
            int loc = DatalogHeaderSize.Size + index;   // starting from beginning of file

            // BitConverter reads in the machine's byte order, so the stored words decode as
            // written only when that order matches the one used to write the file.
            rec.userLogEventCount = BitConverter.ToUInt32 ( ba, loc ) + 1;   // 0-indexed in struct
            loc += 4;
            rec.logEvent = (logFiles_event_e) BitConverter.ToUInt32 ( ba, loc );
            loc += 4;
            rec.locateView = (locateView_e) BitConverter.ToUInt32 ( ba, loc );
            loc += 4;
            rec.frequencyHz = BitConverter.ToUInt32 ( ba, loc );
            loc += 4;
            rec.detectorMode = (detectorMode_e) BitConverter.ToUInt32 ( ba, loc );
            loc += 4;
            rec.bandwidth = (filterBandwidth_e) BitConverter.ToUInt32 ( ba, loc );
            loc += 4;
            rec.directionMethod = (directionMethod_e) BitConverter.ToUInt32 ( ba, loc );
            loc += 4;

            // Pull bool fields out of a composite status word
            rec.frequencyStatus = BitConverter.ToUInt32 ( ba, loc );
            loc += 4;
            // Bit 0 is LO track, bit 1 fault find, bit 2 narrowband override, bit 3 SIS reject and
            // bit 4 auto gain. For example, status 0x13 sets loTrack, faultFind and autoGainSwitch
            // and clears the other two. Higher bits are ignored.
            rec.loTrack =             ( rec.frequencyStatus & 0x01 ) == 0x01;
            rec.faultFind =           ( rec.frequencyStatus & 0x02 ) == 0x02;
            rec.narrowbandOverride =  ( rec.frequencyStatus & 0x04 ) == 0x04;
            rec.sisReject =           ( rec.frequencyStatus & 0x08 ) == 0x08;
            rec.autoGainSwitch =      ( rec.frequencyStatus & 0x10 ) == 0x10;

            // The signal level is stored as a 4-byte IEEE float, not as an integer, so it needs
            // ToSingle rather than ToUInt32.
            rec.dBuV = BitConverter.ToSingle ( ba, loc );
            loc += 4;
            rec.direction = (direction_e) BitConverter.ToUInt32 ( ba, loc );
            loc += 4;
            rec.batteryPercent = BitConverter.ToUInt32 ( ba, loc );
            loc += 4;

            return rec;
        }
        #endregion


        #region Datalog

        public void WriteLogData ( CsvWriter csv )
        {
            // Need to use 'en-US' culture in order to get decimal points in all cases

            CultureInfo csvFormatProvider = new CultureInfo ( "en-us", true );

            // Fields are written in the same order as the columns in GetHeaderText; adding or
            // moving one here needs the same change there and in both spreadsheet methods.
            csv.WriteField ( userLogEventCount.ToString ( csvFormatProvider ) );
            // The event column uses the enum's description text rather than its identifier, unlike
            // the other enum columns, which use ToString.
            csv.WriteField ( EnumDescription.GetDescription ( logEvent ) );
            // Enum ToString gives the member name, or the plain number when the stored value
            // matches no defined member.
            csv.WriteField ( locateView.ToString () );
            csv.WriteField ( frequencyHz.ToString ( csvFormatProvider ) );
            csv.WriteField ( detectorMode.ToString () );
            csv.WriteField ( bandwidth.ToString () );
            csv.WriteField ( directionMethod.ToString () );
            // Booleans come out as "True" or "False"; the five flags are the bits decoded from the
            // status word.
            csv.WriteField ( loTrack.ToString () );
            csv.WriteField ( faultFind.ToString () );
            csv.WriteField ( narrowbandOverride.ToString () );
            csv.WriteField ( sisReject.ToString () );
            csv.WriteField ( autoGainSwitch.ToString () );
            // With en-US formatting, a level of 12.5 is written as "12.5" rather than "12,5", so
            // the decimal comma cannot split the CSV field.
            csv.WriteField ( dBuV.ToString ( csvFormatProvider ) );
            csv.WriteField ( direction.ToString () );
            csv.WriteField ( batteryPercent.ToString ( csvFormatProvider ) );
        }

        public IList<Cell> WriteLogDataXls ( DatalogDistanceUnits units )
        {
            // This function needs to return a row worth of cells, where each cell is 
            // a column in the spreadsheet

            List<Cell> cells = new List<Cell> ();

            // Number cells hold their value as text, so numbers are formatted with en-US to get a
            // decimal point whatever the machine culture is.
            CultureInfo formatProvider = new CultureInfo ( "en-us", true );

            // Count, frequency, signal and battery are typed as Number so a spreadsheet can sort
            // and sum them; the rest are typed as String.
            cells.Add ( new Cell () { CellValue = new CellValue ( userLogEventCount.ToString ( formatProvider ) ), DataType = new EnumValue<CellValues> ( CellValues.Number ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( EnumDescription.GetDescription ( logEvent ) ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( locateView.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( frequencyHz.ToString ( formatProvider ) ), DataType = new EnumValue<CellValues> ( CellValues.Number ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( detectorMode.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( bandwidth.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( directionMethod.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            // Flags are stored as the strings "True"/"False" in String cells, not as spreadsheet
            // booleans.
            cells.Add ( new Cell () { CellValue = new CellValue ( loTrack.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( faultFind.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( narrowbandOverride.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( sisReject.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( autoGainSwitch.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            // A float such as 12.5 becomes the text "12.5", which a Number cell needs to read as a
            // value.
            cells.Add ( new Cell () { CellValue = new CellValue ( dBuV.ToString ( formatProvider ) ), DataType = new EnumValue<CellValues> ( CellValues.Number ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( direction.ToString () ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( batteryPercent.ToString ( formatProvider ) ), DataType = new EnumValue<CellValues> ( CellValues.Number ) } );

            return cells;
        }

        public string GetHeaderText ()
        {
            // These fifteen comma-separated labels must line up one-to-one with the fields
            // WriteLogData writes, in the same order.
            return
                "Event Count,Event," +
                "Locate View,Freq,Detector Mode,Bandwidth,Direction Method," +                 
                "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch," +  // These used to be Frequency Status
                "Signal(dBuV),Direction,Battery(%)";
        }

        public IList<Cell> GetHeaderXls ( string units )
        {
            List<Cell> cells = new List<Cell> ();

            // These fifteen labels mirror GetHeaderText and the cell order of WriteLogDataXls;
            // every header cell is a String, even over numeric columns.
            cells.Add ( new Cell () { CellValue = new CellValue ( "Event Count" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Event" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Locate View" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Freq" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Detector Mode" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Bandwidth" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Direction Method" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );

            cells.Add ( new Cell () { CellValue = new CellValue ( "LO Track" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Fault Find" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "NarrowBand Override" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "SiS Reject" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Auto Gain Switch" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );

            cells.Add ( new Cell () { CellValue = new CellValue ( "Signal(dBuV)" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Direction" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );
            cells.Add ( new Cell () { CellValue = new CellValue ( "Battery(%)" ), DataType = new EnumValue<CellValues> ( CellValues.String ) } );

            // The returned list is new on each call, so the caller may add it to a row without
            // affecting later calls.
            return cells;
        }
        #endregion
    }
}
