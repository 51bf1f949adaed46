using System.IO;
using System.Windows;
using usbGenericHidCommunications;

namespace dorriFen
{
    /// <summary>
    /// AppManger is a class that maintains data structures that are used throughout the application.
    /// </summary>
    public class AppManager
    {
        /// <summary>
        /// Holds the unsaved-changes state. It is only changed through FileDirty, so the main
        /// window hears about every change.
        /// </summary>
        private static bool fileDirty;

        public static ProtocolBufferConfig protocolBufferConfig
        {
            get { return _protocolBufferConfig; }
        }

        /// <summary>The application's portal to the locator device (normally via USB but may have been replaced by BLE)
        /// <para>Independent of locator/transmitter configuration data</para></summary>
        public static usbCallatoDevice CallatoDeviceInstance
        {
            // Locator and transmitter each get their own device object with the same vendor ID.
            // Only the product ID lists tell them apart, so a PID must appear in only one list.
            get { return _theLocatorUsbDevice; }
        }

        /// <summary>The application's portal to the transmitter device (normally via USB but may have been replaced by BLE)
        /// <para>Independent of locator/transmitter configuration data</para> </summary>
        public static usbCallatoDevice TxDeviceInstance
        {
            get { return _theTransmitterUsbDevice; }
        }

        /// <summary> locator PIDs</summary>
        private static int[] locatorPIDs =
        {
            304,    //':304=> locator',                                $130
            305,    //':305=> locator (Dig Stream) + depth',           $131
            320,    //':320=> locator + depth',                        $140
            321,    //':321=> locator + cloud + RTK + UM980 + depth',  $141
        };

        /// <summary> transmitter PIDs</summary>
        private static int[] transmitterPIDs =
        {
            2561,   //':2561=> ezLoc tx',                                          $A01
            2562,   //':2562=> ezLoc tx (Dual)',                                   $A02
            2563,   //':2563=> ezLoc tx + depth',                                  $A03
            2564,   //':2564=> ezLoc tx (Dual) + depth',                           $A04
            2565,   //':2565=> ezLoc tx + cloud + RTK + UM980 + depth',            $A05
            2566,   //':2566=> ezLoc tx (Dual) + cloud + RTK + UM980 + depth',     $A06
            2567,   //':2567=> ezLoc tx + cloud + RTK + UM980 + depth + SuperDepth',     $A07
        };

        /// <summary> device portal to locator instance, for communication with the locator (locator != tx) </summary>
        private static usbCallatoDevice _theLocatorUsbDevice = new usbCallatoDevice(Locator.CALLATO_ZENNOTIA_USB_VID, locatorPIDs); // USB communications, VID=7812

        /// <summary> device portal to transmitter instance, for communication with the transmitter (transmitter != locator) </summary>
        private static usbCallatoDevice _theTransmitterUsbDevice = new usbCallatoDevice(Locator.CALLATO_ZENNOTIA_USB_VID, transmitterPIDs); // USB communications, VID=7812

        /// <summary> crc class instance for checking configuration data and firmware blocks are correct or typical... </summary>
        private static crc _myCrc = new crc();

        /// <summary> The vLocator configuration object (may not be appropriate for this soft-device) </summary>
        private static Locator _myLocator = new Locator();

        /// <summary> The vLocator configuration object storage (appropriate for this soft-device) </summary>
        private static Locator _myLocatorCfg = new Locator();

        /// <summary>
        /// Index of the display language, written by the Language constructor after clamping it
        /// into range.
        /// </summary>
        public static int langIndex = 0;

        /// <summary>
        /// the crc calculator shared by the application
        /// </summary>
        public static crc crcInstance
        {
            get { return _myCrc; }
        }

        /// <summary>
        /// all the locator configuration (including real-time measurement data
        /// and GPS calculated values, but excluding dowload/upload ubx information)
        /// </summary>
        public static Locator locatorInstance
        {
            // The working locator configuration. It is a different object from configInstance,
            // which holds the copy read over USB for comparison.
            get { return _myLocator; }
        }

        // configuration set from USB, ready to be compared with shadow
        public static Locator configInstance
        {
            get { return _myLocatorCfg; }
        }

        // flag to indicate file needs to be saved if application is closing
        public static bool FileDirty
        {
            get { return fileDirty; }
            // The main window is only notified when the value really changes, so setting the same
            // value again does not trigger a UI update. App.Current.MainWindow must be a
            // MainWindow when this runs, or the cast gives null and the call throws.
            set
            {
                if (fileDirty != value)
                {
                    fileDirty = value;
                    (App.Current.MainWindow as MainWindow).FileDirtyChanged();
                }
            }
        }
        /// <summary>
        /// Created once when the class is first used and exposed read-only through
        /// protocolBufferConfig, so every caller shares one instance.
        /// </summary>
        private static ProtocolBufferConfig _protocolBufferConfig = new ProtocolBufferConfig();
    }
}
