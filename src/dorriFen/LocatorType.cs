/*
 * Locator tracks which device is attached and which product variant it is, and raises Changed only
 * when either value actually changes. Connect turns a USB product ID into a LocatorType from its
 * position in UsbPid, and Disconnect resets the type. The Is/Supports flags are read from the
 * current type or variant. ProtocolBufferConfig unpacks a bitfield into one support flag per
 * configuration area, which GetLocatorPBstatus reads back after SetLocatorPBstatus has stored it.
 */
using System;

namespace dorriFen
{
    public class Locator
    {
        public event EventHandler Changed;

        private LocatorVariant _variant;
        private LocatorType _type;

        /// <summary>
        /// The order matters: Connect uses each entry's position plus one as the LocatorType value.
        /// </summary>
        private ProductID[] UsbPid = 
        {
            ProductID.VLP3_BOOT_PID,
            ProductID.VLP3_MAIN_PID,
            ProductID.VLP3_CAM_BOOT_PID,
            ProductID.VLP3_CAM_MAIN_PID
        };
        public Locator ()
        {
            _type = LocatorType.None;
            _variant = LocatorVariant.Unknown;
        }
        public LocatorType Value
        {
            get { return _type; }
            set
            {
                // Setting the same value again raises no event, so listeners only hear about real
                // transitions. The event passes null instead of EventArgs.
                if (_type != value)
                {
                    _type = value;
                    Changed?.Invoke(this, null);
                }
            }
        }
        public LocatorVariant Variant
        {
            get { return _variant; }
            set
            {
                if (_variant != value)
                {
                    _variant = value;
                    Changed?.Invoke(this, null);
                }
            }
        }
        public const int CALLATO_ZENNOTIA_USB_VID = 0x1E84; // 7812
        public static readonly string[] VariantNames =
        {
            "Unknown Variant",
            "vLocPro3",
            "vLoc3-ML",
            "vLoc3-DM",
            "vLoc3-9800",
            "vLoc3-5000",
            "vLoc3-Cam",
            "vLoc3-RTK-Pro",
            "vLoc3-RTK-ML",
            "vLoc3-RTK-DM",
            "vLoc3-RTK-9800",
            "vLoc3-RTK-5000",
            "vLoc3-XLF",
            "vLoc3-6000",
            "vLoc3-RTK-6000"
        };

        // This mask is used to determine if each locator variant
        // is enabled or disabled in the DeviceVariant dialog. For each
        // variant, a disabled entry in the list above requires a zero
        // in this mask in the port of the mask that corresponds to that
        // product. Currently this LS bit corresponds with the Base variant.
        // RTK-ML and RTK-9800 are disabled.
        static public int VariantEnableMask
        {
            // Bit i matches index i of VariantNames. Leaving out 256 (index 8, RTK-ML) and 1024
            // (index 10, RTK-9800) gives 255 + 512 + 2048 + 4096 + 8192 + 16384 = 31487.
            get { return
                    1 +      // Base
                    2 +      // Pro
                    4 +      // Ml
                    8 +      // DM
                    16 +     // 9800
                    32 +     // 5000
                    64 +     // Cam
                    128 +    // RTK-Pro
                    512 +    // RTK-DM
                    2048 +   // RTK-5000
                    4096 +   // XLF
                    8192 +   // vLoc3-6000
                    16384;   // vLoc3-RTK-6000
            }
        }
        //Return true if locator is 5000/6000/DM or RTK variants
        public bool IsTopOfTheRange
        {
            get
            {
                // This reads only the variant, not the connected type, so it keeps its value after
                // Disconnect.
                return (IsRTKVariant ||
                    (LocatorVariant.vLoc5000 ==_variant) ||
                    (LocatorVariant.vLoc6000 == _variant) ||
                    (LocatorVariant.vLocDM3 ==_variant) );
            }
        }
        //Return true if locator is RTK variant
        public bool IsRTKVariant
        {
            get
            {
                return ((LocatorVariant.vLocRTKPro == _variant) ||
                    (LocatorVariant.vLoc3RTK9800 == _variant) ||
                    (LocatorVariant.vLoc3RTKDM == _variant) ||
                    (LocatorVariant.vLoc3RTKML == _variant) ||
                    (LocatorVariant.vLoc3RTK6000 == _variant) ||
                    (LocatorVariant.vLoc3RTK5000 == _variant));
            }
        }

        public bool IsCamVariant
        {
            // These flags and the ones below read only the connected type. Boot types count as
            // bootloader and downloadable but not configurable.
            get { return _type == LocatorType.vLocCamMain || _type == LocatorType.vLocCamBoot; }
        }
        public bool IsBootloader
        {
            get { return _type == LocatorType.vLocBoot || _type == LocatorType.vLocCamBoot; }
        }
        public bool IsConfigurable
        {
            get { return _type == LocatorType.vLocMain || _type == LocatorType.vLocCamMain; }
        }
        public bool IsDownloadable
        {
            get { return _type == LocatorType.vLocMain || _type == LocatorType.vLocCamMain || _type == LocatorType.vLocBoot || _type == LocatorType.vLocCamBoot; }
        }
        public bool SupportsWebUpdate { get { return IsDownloadable; } }
        public bool SupportsDatalog { get { return IsConfigurable; } }

        public bool IsLocked { get; set; }

        public void Connect(ProductID pid)
        {
            // IndexOf returns -1 for a PID not in UsbPid, which gives 0. A listed PID gives its
            // position plus one, so VLP3_CAM_BOOT_PID gives 3. The cast relies on LocatorType
            // values following that order.
            int index = Array.IndexOf(UsbPid, pid) + 1;
            Value = (LocatorType)index;
        }
        public void Disconnect()
        {
            Value = LocatorType.None;
        }
        public string VariantName
        {
            // A Variant whose integer value lies outside the 15 entries throws
            // IndexOutOfRangeException.
            get { return VariantNames[(int)Variant]; }
        }
    }

    public class ProtocolBufferConfig 
    {
        public enum ConfigAreaType
        {
            /// <summary>
            /// The enum values double as bit positions and array indexes, running from Hardware 0
            /// to PaidFor 9. NumConfigAreas is 10 and is the array size.
            /// </summary>
            Undefined = -1,
            Hardware = 0 ,      // HardwareConfig
            Features ,          // FeaturesTab
            FrequencyTable ,    // FrequencyTab
            GeographicalOptions,// GeographicalOptions
            Menu ,              // MenuOptions
            FrequencyProfile ,  // FrequencyProfile
            SplashScreen ,      // SplashScreen
            CloudSettings ,     // CloudSettings
            FeatureLog ,        // OptionLog
            PaidFor ,           // FeaturesTab
            NumConfigAreas,     // Last one
        };
        /// <summary>
        /// One flag per area, indexed by the enum value. All flags stay false until
        /// SetLocatorPBstatus runs.
        /// </summary>
        private readonly bool[] PBsupported = new bool[(int)ConfigAreaType.NumConfigAreas];

        public void SetLocatorPBstatus(uint bitfield)
        {
            uint mask = 1;
            // Every call overwrites all ten flags, and bits above bit 9 are ignored. For example,
            // bitfield 5 (binary 101) sets Hardware and FrequencyTable and clears the rest.
            for(int i = 0; i < (int)ConfigAreaType.NumConfigAreas; ++i )
            {
                if ((bitfield & mask) == mask)
                {
                    PBsupported[i] = true;
                }
                else
                {
                    PBsupported[i] = false;
                }
                mask <<= 1;
            }
        }
        public bool GetLocatorPBstatus(ConfigAreaType configArea)
        {
            bool result = false;

            // Undefined, NumConfigAreas and any value cast from outside 0 to 9 return false
            // instead of indexing the array.
            if (configArea < ConfigAreaType.NumConfigAreas && configArea > ConfigAreaType.Undefined)
            {
                result = PBsupported[(int)configArea];
            }
            return result;
        }
    }
}
