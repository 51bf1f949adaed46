using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using System.Collections;
using CsvHelper;
using System.Windows.Controls.Primitives;
using KMLCore;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Vml.Spreadsheet;

namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged 
    {
        IList<LocateLog> locateList;

        /// <summary>
        /// Returns the dBase column layout for one log type. It also reports, through the ref
        /// arguments, the highest per-record attribute count and whether any locate record holds a
        /// feature. Columns are laid end to end, so each RecordOffset must equal the sum of the
        /// FieldLengths before it. Adding, removing or resizing a column means shifting every later
        /// offset, or the rows written against this layout will be misread.
        /// </summary>
        private EGIS.ShapeFileLib.DbfFieldDesc[] GetFieldDescriptors (LogTypeItem type2extract, bool RTKvariant, ref int maxAttributes, ref bool containsFeatures)
        {
            List<EGIS.ShapeFileLib.DbfFieldDesc> descList = new List<EGIS.ShapeFileLib.DbfFieldDesc>();
            int offset = 0;
            // The ref outputs are reset before the switch, so every type other than locate reports
            // 0 and false whatever the caller passed in.
            maxAttributes = 0;
            containsFeatures = false;
            switch (type2extract)
            {
                case LogTypeItem.LOG_LOCATE:
                    // Iterate through all the locate records to find the highest attribute count and whether any record holds a feature.
                    bool contains = false;
                    // An empty list leaves maxAttributes at 0 and contains false, and the locate
                    // columns are still built. A null list makes the foreach throw
                    // NullReferenceException before any column is added.
                    foreach (LocateLog loc in this.locateList)
                    {
                        int temp = loc.getAttributeCount ();
                        if (temp > maxAttributes)
                            maxAttributes = temp;
                        // Once any record has a valid feature, the || short-circuits and
                        // getFeatureValid is not called for the rest. getAttributeCount still runs
                        // for every record, because the maximum must cover all of them.
                        contains = contains || loc.getFeatureValid ();
                    }
                    // contains is kept as a local because the feature columns are added further
                    // down, inside the RTK branch, from this same value.
                    containsFeatures = contains;

                    // These three columns come first only in the extended layout, so every shared
                    // column below starts 38 bytes later there (6 + 16 + 16). For example,
                    // LogNumber sits at offset 0 without them and at 38 with them.
                    if (RTKvariant)
                    {
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "SurveyNo", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Utility", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogEvent", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                    }
                    // Common locate columns. Without the extended prefix, LogNumber through Mode
                    // fill bytes 0 to 131 (132 bytes). Altitude then goes at 132, giving a
                    // 142-byte layout.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // Float columns use width 10 with 3 decimals, which leaves six places for the
                    // sign, the integer digits and the point. A value such as -12345.678 is the
                    // widest that fits.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "IncDist", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "AccDist", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Current", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Direction", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Depth", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    // Number columns are 6 characters wide, so whole values above 999999, or below
                    // -99999 once the sign is counted, cannot be written in full.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Frequency", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LocateView", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // Altitude is the last column in both layouts. In the plain layout it follows
                    // Mode directly. In the extended layout it sits among the satellite quality
                    // columns, after VDOP.
                    if (!RTKvariant)
                    {
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                    }
                    else
                    {
                        // Extended receiver data adds 280 bytes after Mode: 18 for
                        // Gain/Bargraph/Battery, 50 for five orientation and offset floats, 56 for
                        // the three GPS text columns, 6 for Satellites, 50 for the five DOP/height
                        // floats, 48 for three mode texts, 12 for two reference numbers and 40 for
                        // four deviation floats. The extended row is therefore 38 + 132 + 280 =
                        // 450 bytes without features.
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Gain", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Bargraph", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Battery", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Offset", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "ErrorFact", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Pitch", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Roll", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Compass", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GPSvalid", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        // GPStime is the only 24-character column. Every other Character column
                        // here is 16 wide.
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GPStime", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 24, RecordOffset = offset });
                        offset = (offset + 24);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GPSfix", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Satellites", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "PDOP", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "HDOP", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "VDOP", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GEOIDsep", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "AutoMode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GPSmode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "FixDimen", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "AgeDiff", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "RefStation", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "SDlat", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "SDlong", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "SDalti", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        // dBase field names are limited to 10 characters. Any new column name must
                        // stay within that limit, as "2DRMS", "LocateView" and "Feat.Name" do.
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "2DRMS", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        // Feature columns are added only in the extended layout, and only when at
                        // least one record carries a feature. They add 32 bytes (a 482-byte row),
                        // so the writer must check containsFeatures before filling them.
                        if (contains)
                        {
                            descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Feat.Name", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                            offset = (offset + 16);
                            descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Feat.Code", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                            offset = (offset + 16);
                        }
                    }

                    break;

                // A-frame layout offsets: LogNumber 0, Date 6, Time 22, Signal 38, Frequency 48,
                // Mode 54, Direction 70, Altitude 86. The row is 96 bytes.
                case LogTypeItem.LOG_A_FRAME:
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Signal", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Frequency", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Direction", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // offset is not advanced after this last column. Nothing reads it after the
                    // break, so an appended column must first add 10 here.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    break;

                // Marker layout offsets: LogNumber 0, Date 6, Time 22, Distance 38, Depth 48, Mode
                // 58, Type 74, Altitude 90. The row is 100 bytes.
                case LogTypeItem.LOG_MARKER:
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Distance", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Depth", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Type", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    break;

                // DM layout offsets: LogNumber 0, Date 6, Time 22, Distance 38, Depth 48, Current
                // 58, Frequency 68, Mode 74, Direction 90, DM_Current 106, DM_Dir 116, DM_Freq
                // 132, Pipe_Dia 148, Altitude 158. The row is 168 bytes.
                case LogTypeItem.LOG_DM:
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Distance", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Depth", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Current", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Frequency", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Direction", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "DM_Current", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "DM_Dir", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // DM_Freq is stored as 16 characters of text, unlike the numeric Frequency
                    // column in the same row.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "DM_Freq", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Pipe_Dia", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    break;
                // Self-test and warning logs get no columns, so the caller receives an empty
                // array.
                case LogTypeItem.LOG_SELFTEST:
                    break;
                case LogTypeItem.LOG_WARNINGS:
                    break;

            }
            // Enum values not listed in the switch also fall through to here and yield an empty
            // array, since there is no default branch.
            return (descList.ToArray ());
        }
    }
}
