using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace dorriFen
{
    /// <summary>
    /// Codes are paired by a fixed offset, so a reply can be matched to its request. The 0x11xx,
    /// 0x12xx, 0x31xx and 0x50xx requests reply at +0x1000; for example, REQ_GET_CLOUD_APN 0x501F
    /// is answered by RPY_GET_CLOUD_APN 0x601F. The 0x91xx requests reply at +0x0100, so 0x9101 is
    /// answered by 0x9201. A new code must keep its pair on the same offset.
    /// </summary>
    enum usb_report : uint
    {
        REQ_DOWNLOAD_SETUP = 0x1101,
        REQ_DOWNLOAD_PACKET = 0x1102,
        REQ_SOFTWARE_VER = 0x1103,
        REQ_DOWNLOAD_CRC = 0x1104,
        REQ_PROGRAM_FLASH = 0x1105,
        REQ_DOWNLOAD_RESYNC = 0x1106,
        REQ_FLASH_CRC = 0x1107,
        REQ_PROGRAM_PTR = 0x1108,
        REQ_UPLOAD_SETUP = 0x1109,
        REQ_UPLOAD_PACKET = 0x110A,
        REQ_LOG_SETUP = 0x110B,
        REQ_LOG_PACKETA = 0x110C,
        REQ_LOG_PACKETB = 0x110D,
        REQ_LOG_DELETE = 0x110E,
        REQ_AFRAME_LOG_SETUP = 0x110F,
        REQ_AFRAME_LOG_PACKETA = 0x1110,
        REQ_AFRAME_LOG_PACKETB = 0x1111,
        REQ_AFRAME_LOG_DELETE = 0x1112,
        /// <summary>
        /// 0x1114 has no request; that slot is taken only by RPY_ERROR 0x2114.
        /// </summary>
        REQ_STOP = 0x1113,
        REQ_DMLOG_DELETE = 0x1115,

        REQ_LOG_INFO = 0x1200,
        REQ_LOG_FILE_INFO = 0x1201,
        REQ_LOG_FILE_DATA = 0x1202,
        REQ_SET_RTC = 0x1203,
        REQ_GET_RTC = 0x1204,


        RPY_DOWNLOAD_SETUP = 0x2101,
        RPY_DOWNLOAD_PACKET = 0x2102,
        RPY_SOFTWARE_VER = 0x2103,
        RPY_DOWNLOAD_CRC = 0x2104,
        RPY_PROGRAM_FLASH = 0x2105,
        RPY_DOWNLOAD_RESYNC = 0x2106,
        RPY_FLASH_CRC = 0x2107,
        RPY_PROGRAM_PTR = 0x2108,
        RPY_UPLOAD_SETUP = 0x2109,
        RPY_UPLOAD_PACKET = 0x210A,
        RPY_LOG_SETUP = 0x210B,
        RPY_LOG_PACKETA = 0x210C,
        RPY_LOG_PACKETB = 0x210D,
        RPY_LOG_DELETE = 0x210E,
        RPY_AFRAME_LOG_SETUP = 0x210F,
        RPY_AFRAME_LOG_PACKETA = 0x2110,
        RPY_AFRAME_LOG_PACKETB = 0x2111,
        RPY_AFRAME_LOG_DELETE = 0x2112,
        RPY_STOP = 0x2113,
        /// <summary>
        /// Has no matching request, so a reply handler must accept it after any request in this
        /// range.
        /// </summary>
        RPY_ERROR = 0x2114,
        RPY_DMLOG_DELETE = 0x2115,

        RPY_LOG_INFO = 0x2200,
        RPY_LOG_FILE_INFO = 0x2201,
        RPY_LOG_FILE_DATA = 0x2202,
        RPY_SET_RTC = 0x2203,
        RPY_GET_RTC = 0x2204,

        REQ_BLOCK_WRITE = 0x3101, //!< PC requests data be written to flash.
        REQ_BLOCK_READ = 0x3102, //!< PC requests block of data be read from flash (might not be intended for actual use).
        REQ_CONTINUOUS_READ = 0x3103, //!< PC requests data be continuously downloaded from the locator, reply will contain
                               //!< the 10 byte header, the full data block, and the 2 byte CRC as continuous data.
        REQ_BLOCK_ERASE = 0x3104, //!< PC requests block of flash be erased.
        REQ_BLOCK_READ_EX = 0x3105, //!< PC requests block of data be read from flash (intended for PC to use).
                             //!< Initiates a multiple reply block transfer.
        REQ_BLOCK_READ_NEXT = 0x3106,
        REQ_SECTOR_READ_EX = 0x3107, //!< PC requests block of data be read from flash (intended for PC to use).
                              //!< Initiates a multiple reply block transfer.  Reads a 64KB pageA/pageB sector.
        REQ_SECTOR_READ_NEXT = 0x3108,
        REQ_SECTOR_SAVE = 0x3109,
	    REQ_SECTOR_RESTORE = 0x310A,

        RPY_BLOCK_WRITE = 0x4101, //!< PC requests data be written to flash.
        RPY_BLOCK_READ = 0x4102, //!< PC requests block of data be read from flash (might not be intended for actual use).
        RPY_CONTINUOUS_READ = 0x4103, //!< PC requests data be continuously downloaded from the locator, reply will contain
                               //!< the 10 byte header, the full data block, and the 2 byte CRC as continuous data.
        RPY_BLOCK_ERASE = 0x4104, //!< PC requests block of flash be erased.
        RPY_BLOCK_READ_EX = 0x4105, //!< PC requests block of data be read from flash (intended for PC to use).
                             //!< Initiates a multiple reply block transfer.
        RPY_BLOCK_READ_NEXT = 0x4106,
        RPY_SECTOR_READ_EX = 0x4107, //!< PC requests block of data be read from flash (intended for PC to use).
                              //!< Initiates a multiple reply block transfer.  Reads a 64KB pageA/pageB sector.
        RPY_SECTOR_READ_NEXT = 0x4108,
        RPY_SECTOR_SAVE = 0x4109,
        RPY_SECTOR_RESTORE = 0x410A,

        /// <summary>
        /// This group moves to 0x92xx for replies, unlike every other group, which moves up by
        /// 0x1000.
        /// </summary>
        REQ_READ_32B = 0x9101,
        REQ_WRITE_nB = 0x9102,
        REQ_REPORT_CALIBRATION = 0x9111,
        REQ_PUT_VKEY = 0x9112,
        REQ_ATOMIC_CALIBRATION = 0x9113,
        REQ_ATOMIC_STATUS = 0x9114,
        REQ_STORE_CALIBRATION = 0x9115,
        REQ_READ_PAGE_LOCK = 0x9116,


        REQ_GET_NUM_CAL_POINTS = 0x5000,
        REQ_GET_CAL_POINT = 0x5001,
        REQ_SET_GAIN = 0x5002,
        REQ_SET_CODEC_MODE = 0x5003,
        REQ_SET_LOCATE_MODE = 0x5004,
        REQ_GET_CAL_RESPONSE = 0x5005,
        REQ_SET_CAL_DATE = 0x5006,
        REQ_GET_CAL_AXES = 0x5007,
        REQ_WRITE_CAL_RESULT = 0x5008,
        REQ_WRITE_GAIN_RATIO = 0x5009,
        REQ_WRITE_SERIALNO = 0x500A,
        REQ_READ_SERIALNO = 0x500B,
        REQ_READ_PRODUCT_NAME = 0x500C,
        REQ_READ_CAL_SCHEMA = 0x500D,
        REQ_REBOOT_REQUEST = 0x500E,
        REQ_REBOOT_LOCATOR = 0x500F,
        REQ_READ_VARIANT_TYPE = 0x5010,
        REQ_GET_ALIGN_RESPONSE = 0x5011,
        REQ_WRITE_ALIGN_RESULT = 0x5012,
        REQ_GET_NUM_ALIGN_POINTS = 0x5013,
        REQ_GET_ALIGN_POINT = 0x5014,
        REQ_GET_ALIGN_MATRIX = 0x5015,
        REQ_READ_ANTENNA_TYPE = 0x5016,
        REQ_GET_NUM_VER_POINTS = 0x5017,
        REQ_GET_VER_POINT = 0x5018,
        REQ_GET_SIGNAL_NOISE = 0x5019,
        REQ_GET_TRACKING_STATUS = 0x501A,
        /// <summary>
        /// The cloud settings run in get/set pairs from 0x501B to 0x5028, each get odd and each set
        /// even. They map one-to-one onto the seven fields of CloudSettingsStructure.
        /// </summary>
        REQ_GET_CLOUD_EMAIL_ADDR = 0x501B,
        REQ_SET_CLOUD_EMAIL_ADDR = 0x501C,
        REQ_GET_CLOUD_LOCATOR_NAME = 0x501D,
        REQ_SET_CLOUD_LOCATOR_NAME = 0x501E,
        REQ_GET_CLOUD_APN = 0x501F,
        REQ_SET_CLOUD_APN = 0x5020,
        REQ_GET_CLOUD_CASTER_ADDR = 0x5021,
        REQ_SET_CLOUD_CASTER_ADDR = 0x5022,
        /// <summary>
        /// The port is exchanged under its own code, separate from the caster address, so the two
        /// can be read and written independently.
        /// </summary>
        REQ_GET_CLOUD_CASTER_PORT = 0x5023,
        REQ_SET_CLOUD_CASTER_PORT = 0x5024,
        REQ_GET_CLOUD_CASTER_USERNAME = 0x5025,
        REQ_SET_CLOUD_CASTER_USERNAME = 0x5026,
        REQ_GET_CLOUD_CASTER_PASSWORD = 0x5027,
        REQ_SET_CLOUD_CASTER_PASSWORD = 0x5028,
        REQ_GET_GPS_MODULE_PRESENCE = 0x5029,
        REQ_GET_RTK_CAPABLE = 0x502A,

        RPY_READ_32B = 0x9201,
        RPY_WRITE_nB = 0x9202,
        RPY_REPORT_CALIBRATION = 0x9211,
        RPY_PUT_VKEY = 0x9212,
        RPY_ATOMIC_CALIBRATION = 0x9213,
        RPY_ATOMIC_STATUS = 0x9214,
        RPY_STORE_CALIBRATION = 0x9215,
        RPY_READ_PAGE_LOCK = 0x9216,



        /// <summary>
        /// Each value here is its 0x50xx request plus 0x1000, with the low byte unchanged.
        /// </summary>
        RPY_GET_NUM_CAL_POINTS = 0x6000,
        RPY_GET_CAL_POINT = 0x6001,
        RPY_SET_GAIN = 0x6002,
        RPY_SET_CODEC_MODE = 0x6003,
        RPY_SET_LOCATE_MODE = 0x6004,
        RPY_GET_CAL_RESPONSE = 0x6005,
        RPY_SET_CAL_DATE = 0x6006,
        RPY_GET_CAL_AXES = 0x6007,
        RPY_WRITE_CAL_RESULT = 0x6008,
        RPY_WRITE_GAIN_RATIO = 0x6009,
        RPY_WRITE_SERIALNO = 0x600A,
        RPY_READ_SERIALNO = 0x600B,
        RPY_READ_PRODUCT_NAME = 0x600C,
        RPY_READ_CAL_SCHEMA = 0x600D,
        RPY_REBOOT_REQUEST = 0x600E,
        RPY_REBOOT_LOCATOR = 0x600F,
        RPY_READ_VARIANT_TYPE = 0x6010,
        RPY_GET_ALIGN_RESPONSE = 0x6011,
        RPY_WRITE_ALIGN_RESULT = 0x6012,
        RPY_GET_NUM_ALIGN_POINTS = 0x6013,
        RPY_GET_ALIGN_POINT = 0x6014,
        RPY_GET_ALIGN_MATRIX = 0x6015,
        RPY_READ_ANTENNA_TYPE = 0x6016,
        RPY_GET_NUM_VER_POINTS = 0x6017,
        RPY_GET_VER_POINT = 0x6018,
        RPY_GET_SIGNAL_NOISE = 0x6019,
        RPY_GET_TRACKING_STATUS = 0x601A,
        /// <summary>
        /// The cloud replies mirror the 0x501B to 0x5028 requests one-to-one, from 0x601B to
        /// 0x6028.
        /// </summary>
        RPY_GET_CLOUD_EMAIL_ADDR = 0x601B,
        RPY_SET_CLOUD_EMAIL_ADDR = 0x601C,
        RPY_GET_CLOUD_LOCATOR_NAME = 0x601D,
        RPY_SET_CLOUD_LOCATOR_NAME = 0x601E,
        RPY_GET_CLOUD_APN = 0x601F,
        RPY_SET_CLOUD_APN = 0x6020,
        RPY_GET_CLOUD_CASTER_ADDR = 0x6021,
        RPY_SET_CLOUD_CASTER_ADDR = 0x6022,
        RPY_GET_CLOUD_CASTER_PORT = 0x6023,
        RPY_SET_CLOUD_CASTER_PORT = 0x6024,
        RPY_GET_CLOUD_CASTER_USERNAME = 0x6025,
        RPY_SET_CLOUD_CASTER_USERNAME = 0x6026,
        RPY_GET_CLOUD_CASTER_PASSWORD = 0x6027,
        RPY_SET_CLOUD_CASTER_PASSWORD = 0x6028,
        RPY_GET_GPS_MODULE_PRESENCE = 0x6029,
        RPY_GET_RTK_CAPABLE = 0x602A,
    }
}
