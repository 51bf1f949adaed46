/*
 * Decodes one log record from a raw byte array and turns it into CSV fields or spreadsheet cells.
 * The record starts DatalogHeaderSize.Size bytes past the given index. The Peek methods read
 * single values at fixed offsets from there. FromByteArray decodes the first seven fields in order
 * and leaves the rest at constructor defaults. A caller writes a header row from GetHeaderText or
 * GetHeaderXls, then one row per record from WriteLogData or WriteLogDataXls, and MakePBLog
 * combines a record's milliseconds with a header's time to fill an AttData.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CsvHelper;
using CsvHelper.Configuration;
using System.Globalization;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml;

namespace dorriFen
{
    /// <summary>
    /// Sequential layout with Pack = 1 keeps fields in declaration order with no padding when the
    /// struct is marshalled; the MarshalAs attribute fixes the software version at
    /// LOGFILES_NUM_CHARS_VB_SW_VERSION characters.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DatalogVBarRecordV1
    {
        private const int LOGFILES_NUM_CHARS_VB_SW_VERSION = 8;

        /// <summary>
        /// Sets every field, as a struct constructor with parameters must. The size argument only
        /// sets the length of the softwareVersion array and defaults to the same eight characters
        /// the marshalling attribute expects. The event count starts at one, which matches the
        /// one-based count that FromByteArray produces.
        /// </summary>
        public DatalogVBarRecordV1( int size = LOGFILES_NUM_CHARS_VB_SW_VERSION )
        {
            userLogEventCount = 1U;
            logEvent = logFiles_event_e.User_Log;
            survey = 0;
            utility = logFiles_utility_e.Unknown;

            surveyTimeDate = 0;
            surveyTicks = 0;
            milliseconds = 0;
            detected = vb_detected_e.VB_DETECTED_UNKNOWN;
            replaceBatteries = false;
            aCId = vb_aCId_e.VB_ACID_UNKNOWN;
            softwareVersion = new char[ size ];

            tiltAngleDegrees = 0;
            tiltAngleReceived = false;
            vb20ArmDeployed = false;
            locateData.status = vb_status_e.VB_STATUS_NONE;
            locateData.depthMillimetres = locateData.centreMillimetres = locateData.currentTenthOfMillamp = 0;
            locateData.error = locateData.depthAccuracyMillimetres = locateData.centreAccuracyMillimetres = 0;
        }

        /// <summary>
        /// Builds an AttData whose Created value is the header's timeDate scaled to milliseconds
        /// plus this record's millisecond part; the ul suffix keeps the product in 64-bit unsigned
        /// arithmetic. For example, timeDate 10 and milliseconds 250 give 10250. Only Created is
        /// set here.
        /// </summary>
        public static AttData MakePBLog( DatalogVBarRecordV1 v1, DatalogHeader header )
        {
            AttData ad = new AttData();

            ad.Created = header.timeDate * 1000ul + v1.milliseconds;

            return ad;
        }

        /// <summary>
        /// Reads the stored event count straight from the bytes, at offset zero after the header,
        /// without decoding the whole record. It adds one, so a stored 0 reads as 1, matching
        /// userLogEventCount from FromByteArray. BitConverter throws if fewer than four bytes
        /// remain at that offset.
        /// </summary>
        public static uint PeekEventCount( byte[] ba, int index = 0 )
        {
            int userLogEventCountOffset = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32( ba, userLogEventCountOffset ) + 1;
        }

        /// <summary>
        /// Reads the 32-bit event type four bytes into the record, just after the event count; a
        /// value outside logFiles_event_e passes through the cast as a bare number.
        /// </summary>
        public static logFiles_event_e PeekEventType( byte[] ba, int index = 0 )
        {
            int logEventOffset = DatalogHeaderSize.Size + index + 4;
            return (logFiles_event_e)BitConverter.ToUInt32( ba, logEventOffset );
        }
        /// <summary>
        /// Decodes the full record through FromByteArray and copies only the survey number, survey
        /// time, ticks and utility, so a short array fails here just as it does there.
        /// </summary>
        public static LogDetails PeekLogDetails( byte[] ba, int index = 0 )
        {
            LogDetails ld = new LogDetails();
            DatalogVBarRecordV1 vbr = DatalogVBarRecordV1.FromByteArray( ba, index );
            ld.surveyTimeDate = vbr.surveyTimeDate;
            ld.survey = vbr.survey;
            ld.surveyTicks = vbr.surveyTicks;
            ld.utility = vbr.utility;

            return ld;
        }

        /// <summary>
        /// Reads each field in declaration order and advances baIndex by that field's width.
        /// Relative to DatalogHeaderSize.Size plus index, the offsets are count 0, event 4, survey
        /// 8, utility 12, survey time 16, ticks 20 (eight bytes) and milliseconds 28. BitConverter
        /// uses the machine's byte order. Detected, software version, battery, aCId, tilt and
        /// locate data are not read and keep the constructor defaults.
        /// </summary>
        public static DatalogVBarRecordV1 FromByteArray( byte[] ba, int index = 0 )
        {
            int baIndex;
            DatalogVBarRecordV1 dlvbr = new DatalogVBarRecordV1( LOGFILES_NUM_CHARS_VB_SW_VERSION );

            baIndex = DatalogHeaderSize.Size + index;
            // The stored count is zero-based; adding one gives the one-based count that goes to
            // output, the same value PeekEventCount returns.
            dlvbr.userLogEventCount = System.BitConverter.ToUInt32( ba, baIndex ) + 1;
            baIndex += 4;
            dlvbr.logEvent = (logFiles_event_e)System.BitConverter.ToUInt32( ba, baIndex );
            baIndex += 4;
            dlvbr.survey = System.BitConverter.ToUInt32( ba, baIndex );
            baIndex += 4;
            dlvbr.utility = (logFiles_utility_e)System.BitConverter.ToUInt32( ba, baIndex );
            baIndex += 4;
            dlvbr.surveyTimeDate = System.BitConverter.ToUInt32( ba, baIndex );
            baIndex += 4;
            dlvbr.surveyTicks = System.BitConverter.ToInt64( ba, baIndex );
            baIndex += 8;
            dlvbr.milliseconds = System.BitConverter.ToUInt16( ba, baIndex );
            //After spare here
            baIndex += 4;

            return dlvbr;
        }
        /// <summary>
        /// Writes the seven decoded fields as CSV fields, in the order of the first seven header
        /// columns. The event is written as EnumDescription text and the utility as its enum name.
        /// WriteField does not end the row, so the caller must finish the record.
        /// </summary>
        public void WriteLogData( CsvWriter csv )
        {
            // Numbers are formatted through an en-US CultureInfo rather than the thread's current
            // culture.
            CultureInfo ic = new CultureInfo( "en-us", true );

            csv.WriteField( userLogEventCount.ToString( ic ) );
            csv.WriteField( EnumDescription.GetDescription( logEvent ) );
            csv.WriteField( survey.ToString( ic ) );
            csv.WriteField( utility.ToString() );
            csv.WriteField( surveyTimeDate.ToString( ic ) );
            csv.WriteField( surveyTicks.ToString( ic ) );
            csv.WriteField( milliseconds.ToString( ic ) );

            return;
        }

        /// <summary>
        /// Builds the same seven values as WriteLogData, in the same order, as OpenXML cells. The
        /// count, survey, time, ticks and milliseconds are typed Number, and the event and utility
        /// text are typed String. The cells carry no cell reference, so the caller decides where
        /// each one goes in the row.
        /// </summary>
        public IList<Cell> WriteLogDataXls( )
        {
            List<Cell> myList = new List<Cell>( );

            CultureInfo ic = new CultureInfo( "en-us", true );

            myList.Add( new Cell()
            {
                CellValue = new CellValue( userLogEventCount.ToString( ic ) ),
                DataType = new EnumValue<CellValues>( CellValues.Number )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( EnumDescription.GetDescription( logEvent ) ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( survey.ToString( ic ) ),
                DataType = new EnumValue<CellValues>( CellValues.Number )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( utility.ToString( ) ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( surveyTimeDate.ToString( ic ) ),
                DataType = new EnumValue<CellValues>( CellValues.Number )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( surveyTicks.ToString( ic ) ),
                DataType = new EnumValue<CellValues>( CellValues.Number )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( milliseconds.ToString( ic ) ),
                DataType = new EnumValue<CellValues>( CellValues.Number )
            } );

            return myList;
        }


        /// <summary>
        /// Returns all 21 column names as one comma-separated line with no trailing comma. The
        /// first seven match the fields WriteLogData writes; the rest name the detection, version,
        /// battery, tilt and locate values.
        /// </summary>
        public string GetHeaderText()
        {
            string tmp;
            tmp = "Event Count,Event,";

            tmp += "Survey Number,Utility,Survey Time Date,Survey Ticks,Millisecs,";
            tmp += "Detected,SW Version,Replace Battery,aCID,Tilt Angle Received,Tilt Angle(deg),VB20 Arm Deployed,";
            tmp += "Status,Depth(mm),Centre(mm),Current(mA/10),Error Factor,Depth Accuracy(mm),Center Accuracy(mm)";

            return tmp;
        }

        /// <summary>
        /// Returns the same 21 column names as GetHeaderText, one String cell each and in the same
        /// order, so the CSV and spreadsheet exports share one column layout.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            List<Cell> myList = new List<Cell>( );

            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Event Count" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Event" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Survey Number" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Utility" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Survey Time Date" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Survey Ticks" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Millisecs" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Detected" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "SW Version" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Replace Battery" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "aCID" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Tilt Angle Received" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Tilt Angle(deg)" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "VB20 Arm Deployed" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Status" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Depth(mm)" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Centre(mm)" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Current(mA/10)" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Error Factor" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Depth Accuracy(mm)" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );
            myList.Add( new Cell()
            {
                CellValue = new CellValue( "Center Accuracy(mm)" ),
                DataType = new EnumValue<CellValues>( CellValues.String )
            } );

            return myList;
        }

        /// <summary>
        /// The fields from here through milliseconds are declared in the same order FromByteArray
        /// reads them from the byte array.
        /// </summary>
        private uint userLogEventCount;
        private logFiles_event_e logEvent;
        private uint survey;
        private logFiles_utility_e utility;
        private uint surveyTimeDate;
        private long surveyTicks;
        private ushort milliseconds;

        /// <summary>
        /// Only the constructor sets these remaining fields; they are neither read from bytes nor
        /// written by the output methods.
        /// </summary>
        private vb_detected_e detected;
        [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_VB_SW_VERSION )]
        private char[] softwareVersion;
        private bool replaceBatteries;
        private vb_aCId_e aCId;

        private bool tiltAngleReceived;
        private float tiltAngleDegrees;
        private bool vb20ArmDeployed;
        private vb_locData_s locateData;
    };
}
