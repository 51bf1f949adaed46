/*
 * Defines the enums and structs that describe log file contents: event kinds, record types,
 * utility and marker categories, locate status codes, warnings, adapter states, and the payloads
 * for feature attributes, coordinates and locate results. Most event and adapter members carry a
 * Description attribute that supplies display text separate from the member name. Only the feature
 * attribute struct is laid out with one-byte packing and fixed-length inline character arrays so
 * it has a flat, padding-free marshalled form.
 */
using System;
using System.Runtime.InteropServices;

namespace dorriFen
{
    /// <summary>
    /// Values are explicit and run from 0 to 12, so reordering members leaves stored numbers
    /// unchanged.
    /// </summary>
    public enum logFiles_event_e : uint
    {
        [System.ComponentModel.Description("User Log")]
        User_Log = 0,
        [System.ComponentModel.Description("Self Test")]
        User_Self_test = 1,
        [System.ComponentModel.Description("New Survey")]
        User_New_Survey = 2,
        [System.ComponentModel.Description("Log Delete")]
        User_Log_delete = 3,

        [System.ComponentModel.Description("Auto Tilt RTK")]
        Auto_Tilt_RTK = 4,
        [System.ComponentModel.Description("Merged with tilt")]
        Auto_Merged = 5,

        [System.ComponentModel.Description("DFT")]
        User_DFT = 6,

        [System.ComponentModel.Description("Power On")]
        User_Power_On = 7,
        [System.ComponentModel.Description("Use Change")]
        User_Use_Change = 8,
        [System.ComponentModel.Description("Power Off")]
        User_Power_Off = 9,

        [System.ComponentModel.Description("Auto GPS")]
        Auto_Gps = 10,
        [System.ComponentModel.Description("Auto Warning")]
        Auto_Warning = 11,
        [System.ComponentModel.Description("Vector Bar")]
        User_VBar = 12,
    }

    /// <summary>
    /// Pack = 1 removes padding, so the index field is followed directly by the two character
    /// arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct logFiles_featureAttr_t
    {
        /// <summary>
        /// Both counts also serve as the SizeConst of the arrays below, so changing one changes the
        /// marshalled size.
        /// </summary>
        public const int LOGFILES_NUM_CHARS_ATTR_NAME = 48;
        public const int LOGFILES_NUM_CHARS_ATTR_VALUE = 64;

        public UInt16 attributeIndex;
	    /// <summary>
	    /// ByValArray embeds the characters inline in the struct rather than marshalling a pointer
	    /// to them.
	    /// </summary>
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_ATTR_NAME)]
        public Char[] name;

	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_ATTR_VALUE)]
        public Char[] value;
    };

    /// <summary>
    /// Carries three signed 64-bit integer coordinates, with no explicit layout attribute.
    /// </summary>
    public struct rtcm_ecef_s
    {
        public Int64 x;
        public Int64 y;
        public Int64 z;
    };

    /// <summary>
    /// Values are implicit in declaration order from 0, so LOCATE_V1 is 0, LOCATE_V3 is 12 and
    /// UNKNOWN is 33. Inserting a member shifts every later value.
    /// </summary>
    public enum logFiles_record_e : uint
    {
        LOCATE_V1,
        SELFTEST_V1,
        GPS_V1,
        WARNINGS_V1,
        WARNINGS_V2,
        LOCATE_V2,
        SELFTEST_V2,
        GPS_V2,
        WARNINGS_V3,
        A_FRAME_V1,
        MARKER_V1,
        DEFECT_MAPPER_V1,
        LOCATE_V3,
        SELFTEST,
        WARNINGS,
        A_FRAME,
        MARKER,
        DEFECT_MAPPER,
        GPS_V3,
        NEW_SURVEY_V1,
        DELETED,
        DFT,
        LOCATE_V4,
        WALK_BACK_V1,
        FEATURE,
        GPS_V4,
        LOCATE,
        GPS,
        USE,
        NEW_SURVEY,
        VBAR,
        SURVEY_STATS,
        WALK_BACK,


        UNKNOWN,
    }

    public enum logFiles_utility_e : uint
    {
        Unknown = 0,
        Electric,
        Gas,
        Communications,
        Potable_Water,
        Reclaimed_Water,
        Sewer,
        Temporary_Survey,
        Proposed_Excavation,
        Oil,
        /// <summary>
        /// Equals the number of members before it (10), so it can act as a count or an exclusive
        /// upper bound.
        /// </summary>
        UTILITY_LAST
    };




    public enum markerMode_e : uint
    {
        Marker_Off = 0,
        Dual,
        Dedicated,
        /// <summary>
        /// Evaluates to 3, the count of the modes above it.
        /// </summary>
        MARKER_MODE_LAST
    };

    public enum markerType_e : uint
    {
        Power = 0,
        Water,
        Sewage,
        Telecoms,
        Gas,
        CATV,
        Non_Potable,
        Power_Europe,
        /// <summary>
        /// Evaluates to 8, the count of the marker types above it.
        /// </summary>
        MARKER_TYPE_LAST
    };


    public enum vb_status_e : uint
    {
        VB_STATUS_NONE = 0,
        VB_STATUS_TILT_TOO_GREAT = 0x02,
        VB_STATUS_ROTATE = 0x03,
        VB_STATUS_REPOSITION = 0x05,
        VB_STATUS_WRONG_DIRECTION = 0x10,
        VB_STATUS_LOW_CURRENT = 0x20,
        VB_STATUS_POOR_LOCATE = 0x30,
        VB_STATUS_NO_ACID = 0x40,
        VB_STATUS_ADC_OVERLOAD = 0x50,
        /// <summary>
        /// Bit 15 marks this group, and the following members OR small codes onto it. For example,
        /// CONFIRM is 0x8010 and FINAL2 is 0x8020.
        /// </summary>
        VB_STATUS_FINAL = 0x8000,
        VB_STATUS_CONFIRM = (VB_STATUS_FINAL | 0x10),
        VB_STATUS_FINAL_ESTIMATE = (VB_STATUS_FINAL | 0x14),
        VB_STATUS_OLD_INTERMEDIATE = (VB_STATUS_FINAL | 0x18),
        VB_STATUS_FINAL2 = (VB_STATUS_FINAL | 0x20),
        VB_STATUS_CONFIRM2 = (VB_STATUS_FINAL | 0x30),
        VB_STATUS_INTERMEDIATE_CONFIRM = (VB_STATUS_FINAL | 0x38),
        VB_STATUS_UNKNOWN_ERROR = (VB_STATUS_FINAL | 0x40),
        /// <summary>
        /// 0x8100 also has bit 15 set, so CHECKING_ACID is 0x8110. Testing the 0x8000 bit alone
        /// matches both this group and the FINAL group.
        /// </summary>
        VB_STATUS_INTERMEDIATE = 0x8100,
        VB_STATUS_CHECKING_ACID = (VB_STATUS_INTERMEDIATE | 0x10),
        VB_STATUS_UNKNOWN_ERROR2 = (VB_STATUS_INTERMEDIATE | 0x20),
        VB_STATUS_UNKNOWN_ERROR3 = (VB_STATUS_INTERMEDIATE | 0x30)
    };

    public enum vb_error_e : uint
    {
        VB_ERROR_NONE,
        VB_ERROR_SENTENCE_TOO_LONG,
        VB_ERROR_PARSING_LOC_DATA
    }

    public enum vb_aCId_e : uint
    {
        VB_ACID_UNKNOWN,
        VB_ACID_1,
        VB_ACID_2
    };

    public enum vb_detected_e : uint
    {
        VB_DETECTED_UNKNOWN,
        VB_DETECTED_STANDARD,
        VB_DETECTED_VB20,
        VB_DETECTED_EXTENDED
    };

    public enum ubx_state_e : uint
    {
        UBX_GET_IMAGE_SIZE = 0,
        UBX_GET_DOWNLOADING_MSG,
        UBX_GET_PROGRESS
    };



    public enum warning_e : uint
    {
        OVERHEAD_CABLE = 0,
        SWING,
        SHALLOW_DEPTH,
        OVERLOAD,
        /// <summary>
        /// Evaluates to 4, the number of warning kinds above it.
        /// </summary>
        WARNING_LAST
    };


    public enum tallAdapter_e : uint
    {
        [System.ComponentModel.Description("Not Attached")]
        TA_NOT_ATTACHED = 0,
        [System.ComponentModel.Description("Tall Adapter")]
        TA_TALL_ATTACHED,
        [System.ComponentModel.Description("Survey Adapter")]
        TA_SURVEY_ATTACHED,
        [System.ComponentModel.Description("Long Survey Adapter")]
        TA_LONG_SURVEY_ATTACHED,
        /// <summary>
        /// TA_LAST carries a Description too, so code listing every member with its description
        /// includes it.
        /// </summary>
        [System.ComponentModel.Description("Last Attached")]
        TA_LAST
    }



    /// <summary>
    /// Field names give the units: depth, centre and accuracy are in millimetres and current is in
    /// tenths of a milliamp, so a depth of 1.25 m is stored as 1250.
    /// </summary>
    public struct vb_locData_s
    {
        public vb_status_e status;
        public int depthMillimetres;
        public int centreMillimetres;
        public int currentTenthOfMillamp;
        public int error;
        public int depthAccuracyMillimetres;
        public int centreAccuracyMillimetres;
    };
}
