/*
 * Presents three hardware settings (product variant, antenna type and module set) as DataGrid
 * combo rows and converts them to and from a configuration byte buffer and protobuf messages. The
 * variant list is fixed. The antenna row's option list and visibility mask are swapped in by
 * LocatorChanged each time the configuration instance raises Changed, with a 9800 list or a
 * general list chosen by the locator's variant. UnpackData and UnpackSerialNumber read a protobuf
 * Vloc3HardwareCfg when the buffer's config word marks one, otherwise an inverted little-endian
 * word per row from byte 0 and ASCII text from byte 64. FromPB and ToPB translate between option
 * indexes and protobuf enums, and ToPB takes the serial stored by an earlier PackSerialNumber
 * call, so that call must precede PackData(true).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using dorriFen.protobuf;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for HardwareTab.xaml
    /// </summary>
    public partial class HardwareTab : CfgTabBase
    {
        // Bit masks used to control visibility of each item in the antenna
        // combo box. These are described by defines prefixed by _bit_ in
        // the code below.

        private const int _bit_antenna_config = 1;
        /// <summary>
        /// Each value is 1 shifted left by its option's position in antennaArrayPro (config 0, Litz
        /// 1, enamel 2, LF1 3, RF-hardened 4, LF2 5, RFH2 6), so bit 1&lt;&lt;i belongs to option
        /// i.
        /// </summary>
        private const int _bit_antenna_litz = 2;
        private const int _bit_antenna_enamel = 4;
        private const int _bit_antenna_lf1 = 8;
        /// <summary>
        /// Shares the value 8 with LF1 because Litz 6B is option 3 in antennaArray9800, the list
        /// the two 9800 variants use. Their entries in antennaVisibilityMask set this bit.
        /// </summary>
        private const int _bit_antenna_litz_6B = 8; // reuse
        private const int _bit_antenna_rf_hard = 16;
        private const int _bit_antenna_lf2 = 32;
        private const int _bit_antenna_rfh2 = 64;

        /// <summary>
        /// Serial number held from PackSerialNumber(serial, true) until ToPB copies it into the
        /// message. The raw path clears it after writing the bytes.
        /// </summary>
        private string serialNumberToPack;

        // Offset of the ascii serial number in the data array.
        private const int SERIAL_NUM_OFFSET = 64;

        /// <summary>
        /// The raw layout uses bytes 0–5 for the three row words and ASCII serial text from byte
        /// 64. The protobuf form is copied in from byte 0.
        /// </summary>
        public override byte[] dataArray { get; set; } = new byte[8192];

        // The CfgDataGrid item ItemSource is this valueOptions variable. It is an
        // ObservableCollection of ComboBoxItemString objects, each with a collection
        // of possible query strings, a visibility bit mask and the currently selected
        // item for the comboBox defined in the DataGrid Template. This initial value
        // is a list of the query strings and is used in the constructor to build the
        // ItemSource.
        ObservableCollection<ComboBoxItemString> valueOptions = new ObservableCollection<ComboBoxItemString>();

        // Hardware Management capabilities that are supported. This list order and content
        // must align with the vante3, and anything else that uses protocol buffer management.
        private static HardwareItem[] va = new HardwareItem[] {
            new HardwareItem(new string[] {
                    Properties.Resources.BaseProduct,
                    Locator.VariantNames[(int)LocatorVariant.vLocPro3],
                    Locator.VariantNames[(int)LocatorVariant.vLocML3],
                    Locator.VariantNames[(int)LocatorVariant.vLocDM3],
                    Locator.VariantNames[(int)LocatorVariant.vLoc9800],
                    Locator.VariantNames[(int)LocatorVariant.vLoc5000],
                    Locator.VariantNames[(int)LocatorVariant.vLocCam],
                    Locator.VariantNames[(int)LocatorVariant.vLocRTKPro],
                    Locator.VariantNames[(int)LocatorVariant.vLoc3RTKML],
                    Locator.VariantNames[(int)LocatorVariant.vLoc3RTKDM],
                    Locator.VariantNames[(int)LocatorVariant.vLoc3RTK9800],
                    Locator.VariantNames[(int)LocatorVariant.vLoc3RTK5000],
                    Locator.VariantNames[(int)LocatorVariant.vLoc3XLF],
                    Locator.VariantNames[(int)LocatorVariant.vLoc6000],
                    Locator.VariantNames[(int)LocatorVariant.vLoc3RTK6000]
                }, Locator.VariantEnableMask),
            new HardwareItem(
            new string[] {
                    Properties.Resources.AntennaConfiguration,
                }, -1), // visibility it independent variant
            new HardwareItem( // 9800 variant
            new string[] {
                    Properties.Resources.ModuleConfiguration,
                    Properties.Resources.BluetoothTXLink,
                    Properties.Resources.TXLinkCellular,
                    Properties.Resources.BluetoothCellular,
                }, -1)
        };

        /// <summary>
        /// Antenna list for the 9800 and RTK 9800 variants. Its positions 0–3 match the Antenna9800
        /// switch tables in FromPB and ToPB.
        /// </summary>
        private static string[] antennaArray9800 = new string[]{
            Properties.Resources.AntennaConfiguration,
            Properties.Resources.LitzWire,
            Properties.Resources.EnamelWire,
            Properties.Resources.LitzWire + " 6B"
        };
        /// <summary>
        /// Antenna list for every other variant. Positions 1–5 match the Antenna switch tables in
        /// FromPB and ToPB: Litz 1, enamel 2, LF1 3, RF-hardened 4 and LF2 5.
        /// </summary>
        private static string[] antennaArrayPro = new string[]{
            Properties.Resources.AntennaConfiguration,
            Properties.Resources.LitzWire,
            Properties.Resources.EnamelWire,
            Properties.Resources.AntennaLF1,
            Properties.Resources.RFHardened,
            Properties.Resources.AntennaLF2,
            Properties.Resources.AntennaRFH2
        };

        // Mask Bits of the antenna combo box options that make them visible for each LocatorVariant.
        // This Mask array is indexed by the LocatorVariant. If a bit is zero the option will be hidden.
        private static int[] antennaVisibilityMask = new int[] {
            _bit_antenna_config, //0: Base
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_lf1, //1: Pro
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel, //2: ML

            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_lf1, //3: DM
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_litz_6B, //4: 9800
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel, //5: 5000
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel, //6: Cam

            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_rf_hard + _bit_antenna_rfh2, //7: RTK-pro
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_rf_hard + _bit_antenna_rfh2, //8: RTK-ML
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_rf_hard + _bit_antenna_rfh2, //9: RTK-DM

            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_litz_6B, //10: rtK-9800
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_rf_hard + _bit_antenna_rfh2, //11: RTK-5000
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_lf1 + _bit_antenna_lf2, //12: XLF
            _bit_antenna_config + _bit_antenna_litz + _bit_antenna_enamel + _bit_antenna_lf1 + _bit_antenna_lf2, //13: 6000
            _bit_antenna_config + _bit_antenna_lf2, //14: RTK-6000
    };

        // Constructor
        public HardwareTab()
        {
            InitializeComponent();
            // LocatorChanged rebuilds the antenna row each time the config instance raises
            // Changed.
            AppManager.configInstance.Changed += LocatorChanged;
            // Bound before the rows are added, so the ObservableCollection notifies the grid of
            // each Add.
            this.dgHardware.ItemsSource = valueOptions;
            // Build ItemSource collection from list above
            for (int i = 0; i < va.Length; ++i)
            {
                // Copy query string array to valueOptions first HardwareItem which 
                // will be fixed. The first item is the hardware name and can not be 
                // changed by the user
                valueOptions.Add(new ComboBoxItemString()
                {
                    FilteredValues = va[i].hardwareItems,
                    Visibility = va[i].visibility
                });
            }
            // Settings inherited from CfgTabBase; here the edit level is 3 and the write level is
            // 1.
            this.DownloadTarget = DOWNLOAD_TARGET.HardwareConfig;
            this.imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Maintenance-32.png"));
            SecurityLevelEdit = 3;
            SecurityLevelWrite = 1;
            ConfigArea = ProtocolBufferConfig.ConfigAreaType.Hardware;
        }
        /// <summary>
        /// Rebuilds the antenna row for the variant of the Locator that raised Changed. The row is
        /// found by its label and removed, and a new item with the matching list and mask is
        /// inserted at the same position.
        /// </summary>
        private void LocatorChanged(object sender, EventArgs e)
        {
            // Get variant so the supported antenna list
            // can be changed
            string[] antArray;
            // Assumes the sender is a Locator; its Variant picks both the antenna list and the
            // mask entry.
            LocatorVariant productVariant = (sender as Locator).Variant;

            // Replace antenna items in combo box
            int index = GetItemIndex(Properties.Resources.AntennaConfiguration);
            // Skips the rebuild when no row carries the antenna label.
            if (index >= 0 && index < dgHardware.Items.Count)
            {
                // Replacing the item rather than editing it raises Remove and Insert
                // notifications, and the new item does not take over the old item's selection.
                valueOptions.RemoveAt(index);
                // Only the two 9800 variants get antennaArray9800; ToPB applies the same test to
                // the selected variant.
                if (productVariant == LocatorVariant.vLoc9800 || productVariant == LocatorVariant.vLoc3RTK9800)
                    antArray = antennaArray9800;
                else
                    antArray = antennaArrayPro;
                // The mask is antennaVisibilityMask indexed by the variant's integer value. Entry
                // 1 (Pro) is 1+2+4+8 = 15, which keeps options 0–3, and entry 14 (RTK-6000) is
                // 1+32 = 33, which keeps the first entry and LF2.
                valueOptions.Insert(index, new ComboBoxItemString()
                    { FilteredValues = antArray, Visibility = antennaVisibilityMask[(int)productVariant] });
            }
        }
        // Pass in a hardware item string and find it's index.
        private int GetItemIndex(string item)
        {
            // Scans the rows in order by ValueName and returns the first match, or -1 if none
            // matches.
            int indx = -1;

            for (int i = 0; i < dgHardware.Items.Count; ++i)
            {
                if (valueOptions[i].ValueName == item)
                {
                    indx = i;
                    break;
                }
            }

            return indx;
        }

        // Set the current query string to that at comboIndex in it's combo list of strings
        // Indices may refer to parent or child item in the DataGrid
        private void SetComboBoxIndex(int rowIndex, int comboIndex)
        {
            // Sets MyProp to the string at comboIndex in AllValues. Negative indexes and rows
            // beyond the grid are ignored.
            if (rowIndex < dgHardware.Items.Count && comboIndex >= 0)
            {
                valueOptions[rowIndex].MyProp = valueOptions[rowIndex].AllValues[comboIndex];
            }
        }

        // Get the index of the currently selected query string in the query strings collection
        // Indices may refer to parent or child item in the DataGrid
        private int GetComboBoxIndex(int rowIndex)
        {
            // Returns -1 when the row is beyond the grid or MyProp is not among AllValues; 0 is
            // the row's first entry.
            int comboIndex = -1;

            if (rowIndex < dgHardware.Items.Count)
            {
                comboIndex = Array.IndexOf(valueOptions[rowIndex].AllValues, valueOptions[rowIndex].MyProp);
            }

            return comboIndex;
        }

        /// <summary>
        /// To check if configure setting is valid.
        /// </summary>
        /// <returns></returns>
        public override bool PageDataIsValid()
        {
            // Valid only when row 0 holds a real variant: index 0 (BaseProduct) and -1 (no match)
            // both fail.
            bool returnValue = false;
            // Check if variant is configured.
            if (GetComboBoxIndex(0) > 0)
                returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// Read the TEMPLATE_DATA from the locator device and unpack it for display.
        /// </summary>
        public override void UnpackData()
        {
            // Unpack raw data for display

            // Each HardwareItem in dgHardware will set either the file bytes or a hard coded config value.
            int byteIndex;

            // Value size in bytes
            int size = 2;
            int comboBoxValue;

            ushort config;

            config = ProtobufSerializer.GetConfigWord(dataArray);
            // A non-zero config word that ProtobufSerializer reports as a configured protobuf
            // header switches to the protobuf decoder instead of the raw words.
            if (ProtobufSerializer.IsProtobufConfig(config) &&
                ProtobufSerializer.IsConfigured(config) &&
                config != 0)
            {
                // Proto buffer deserialize and set combo boxes
                Vloc3HardwareCfg hw = ProtobufSerializer.ProtoConfigDeserialize<Vloc3HardwareCfg>(dataArray);
                // FromPB ignores a null message, leaving the rows unchanged.
                FromPB(hw);
            }
            else
            {
                // Set the appropriate query string index in each combo box
                for (int indx = 0; indx < dgHardware.Items.Count; ++indx)
                {
                    // Unlike the features layout, there is no marker word or position table here:
                    // the variant is at bytes 0–1, the antenna at 2–3 and the modules at 4–5.
                    byteIndex = indx * size;
                    // For example, bytes FB FF give 0xFFFB, which inverts to 4 and selects option
                    // 4 of the variant row.
                    config = (ushort)((dataArray[byteIndex]) | (dataArray[byteIndex + 1] << 8));
                    config = (ushort)~config;
                    comboBoxValue = 0;
                    // Accepted values run from 1 to Length-1. For the four-string modules row,
                    // stored values 1–3 select an option and 0 keeps the first entry.
                    if ((config > 0) && (config < valueOptions[indx].AllValues.Length))
                        comboBoxValue = (int)config;
                    else if (comboBoxValue > 0)
                    {
                        config = (ushort)(1 << (comboBoxValue - 1));
                    }
                    // A stored index beyond the row's list is read as 0.
                    SetComboBoxIndex(indx, comboBoxValue);

                }
            }

        }

        // Pack raw data
        public override void PackData(bool asPBformat = false)
        {
            // Serializes ToPB's message into the buffer from byte 0; bytes past its length keep
            // their previous contents.
            if (asPBformat)
            {
                // Proto buffer serialize and set dataArray
                ProtobufSerializer.ProtoConfigSerialize<Vloc3HardwareCfg>(ToPB()).CopyTo(dataArray, 0);
                // serialNum written on exit.
            }
            else
            {
                // The raw path writes one inverted 16-bit word per row, low byte first.
                ushort config;
                int comboIndex, byteIndex;
                int size = 2;

                for (int indx = 0; indx < dgHardware.Items.Count; ++indx)
                {
                    config = 0;
                    // An index of -1 or 0 leaves config at 0, which stores FF FF.
                    comboIndex = GetComboBoxIndex(indx);
                    {
                        // Index to configure word.
                        if (comboIndex > 0)
                        {
                            config = (ushort)comboIndex;
                        }
                    }
                    // For example, antenna option 2 packs as 0xFFFD, stored as FD FF at bytes 2–3.
                    config = (ushort)~config;
                    // The offset is the row number times 2, with no leading marker word.
                    byteIndex = indx * size;
                    dataArray[byteIndex] = (byte)(config & 0xff);
                    dataArray[byteIndex + 1] = (byte)((config >> 8) & 0xff);
                }
            }
        }
        /// <summary>
        /// Sets the three rows from a protobuf hardware message, translating each enum into its
        /// option index. A null message leaves the rows unchanged.
        /// </summary>
        public void FromPB(Vloc3HardwareCfg pb)
        {
            if (null != pb)
            {
                // Reused as the option index for all three rows in turn.
                int indx = 0;
                // Variant
                switch (pb.Variant)
                {
                    // Indexes follow the order of the variant strings in va's first row, from 1
                    // (Pro) to 14 (RTK 6000).
                    case Variant.VariantVloc3Pro:
                        indx = 1;
                        break;
                    case Variant.VariantVloc3Ml:
                        indx = 2;
                        break;
                    case Variant.VariantVloc3Dm:
                        indx = 3;
                        break;
                    case Variant.VariantVloc39800:
                        indx = 4;
                        break;
                    case Variant.VariantVloc35000:
                        indx = 5;
                        break;
                    case Variant.VariantVloc3Cam:
                        indx = 6;
                        break;
                    case Variant.VariantVloc3RtkPro:
                        indx = 7;
                        break;
                    case Variant.VariantVloc3RtkMl:
                        indx = 8;
                        break;
                    case Variant.VariantVloc3RtkDm:
                        indx = 9;
                        break;
                    case Variant.VariantVloc3Rtk9800:
                        indx = 10;
                        break;
                    case Variant.VariantVloc3Rtk5000:
                        indx = 11;
                        break;
                    case Variant.VariantVloc3Xlf:
                        indx = 12;
                        break;
                    case Variant.VariantVloc36000:
                        indx = 13;
                        break;
                    case Variant.VariantVloc3Rtk6000:
                        indx = 14;
                        break;
                    case Variant.VariantUnknown:
                    case Variant.VariantVloc3None:
                    case Variant.VariantVscan:
                    default:
                        // Unknown, none, Vscan and any unlisted value select index 0, the
                        // BaseProduct entry.
                        indx = 0;
                        break;
                }
                // Row 0 is the variant row.
                SetComboBoxIndex(0, indx);

                // Which antenna field is read depends on the message's variant, not on the locator
                // that chose the antenna row's list; the index addresses whichever list that row
                // currently holds.
                if ((Variant.VariantVloc3Rtk9800 == pb.Variant) ||
                        Variant.VariantVloc39800 == pb.Variant)
                {
                    // Antenna9800type
                    // 0-4 (enumerated)
                    switch (pb.Antenna9800Type)
                    {
                        // Positions in antennaArray9800: Litz 1, enamel 2, Litz 6B 3.
                        case Antenna9800.Antenna9800Litz:
                            indx = 1;
                            break;
                        case Antenna9800.Antenna9800Enamelled:
                            indx = 2;
                            break;
                        case Antenna9800.Antenna9800LitzRev6b:
                            indx = 3;
                            break;
                        case Antenna9800.Antenna9800Unknown:
                        default:
                            indx = 0;
                            break;

                    }
                }
                else
                {
                    // Antenna config
                    // 0-4 (enumerated)
                    switch (pb.AntennaType)
                    {
                        // Positions in antennaArrayPro: Litz 1, enamel 2, LF1 3, RF-hardened 4,
                        // LF2 5.
                        case Antenna.AntennaLitz:
                            indx = 1;
                            break;
                        case Antenna.AntennaEnamelled:
                            indx = 2;
                            break;
                        case Antenna.AntennaLf1:
                            indx = 3;
                            break;
                        case Antenna.AntennaRfh1:
                            indx = 4;
                            break;
                        case Antenna.AntennaLf2:
                            indx = 5;
                            break;
                        case Antenna.AntennaUnknown:
                        default:
                            indx = 0;
                            break;

                    }
                }
                // Row 1 is the antenna row; LocatorChanged reinserts it at the same position it
                // was taken from.
                SetComboBoxIndex(1, indx);
                // Modules
                // 0-3
                switch (pb.Modules)
                {
                    // Positions in va's modules row: Bluetooth with TX link 1, TX link with
                    // cellular 2, Bluetooth with cellular 3.
                    case Modules.ModulesBtTxLink:
                        indx = 1;
                        break;
                    case Modules.ModulesCellTxLink:
                        indx = 2;
                        break;
                    case Modules.ModulesCellBt:
                        indx = 3;
                        break;
                    case Modules.ModulesUnknown:
                    default:
                        indx = 0;
                        break;
                }
                // Row 2 is the modules row.
                SetComboBoxIndex(2, indx);
            }
        }
        /// <summary>
        /// Builds the protobuf hardware message from the three rows by reversing FromPB's tables,
        /// and adds the pending serial number.
        /// </summary>
        public Vloc3HardwareCfg ToPB()
        {
            Vloc3HardwareCfg pb = new Vloc3HardwareCfg();
            // Null unless the last PackSerialNumber call was made with asPBformat true.
            pb.SerialNumber = SerialNumberToPack;
            // Variant
            // 1..14
            Variant variantType;
            int hwindex = GetComboBoxIndex(0);

            // Mirrors FromPB, so index 4 gives VariantVloc39800. An index of -1 falls to default
            // together with 0 and gives VariantUnknown.
            switch (hwindex)
            {
                case 1:
                    variantType = Variant.VariantVloc3Pro;
                    break;
                case 2:
                    variantType = Variant.VariantVloc3Ml;
                    break;
                case 3:
                    variantType = Variant.VariantVloc3Dm;
                    break;
                case 4:
                    variantType = Variant.VariantVloc39800;
                    break;
                case 5:
                    variantType = Variant.VariantVloc35000;
                    break;
                case 6:
                    variantType = Variant.VariantVloc3Cam;
                    break;
                case 7:
                    variantType = Variant.VariantVloc3RtkPro;
                    break;
                case 8:
                    variantType = Variant.VariantVloc3RtkMl;
                    break;
                case 9:
                    variantType = Variant.VariantVloc3RtkDm;
                    break;
                case 10:
                    variantType = Variant.VariantVloc3Rtk9800;
                    break;
                case 11:
                    variantType = Variant.VariantVloc3Rtk5000;
                    break;
                case 12:
                    variantType = Variant.VariantVloc3Xlf;
                    break;
                case 13:
                    variantType = Variant.VariantVloc36000;
                    break;
                case 14:
                    variantType = Variant.VariantVloc3Rtk6000;
                    break;
                case 0:
                default:
                    variantType = Variant.VariantUnknown;
                    break;
            }
            pb.Variant = variantType;

            // Antenna config
            // 0-4 (enumerated)
            int index = GetComboBoxIndex(1);
            // Only the antenna field matching the selected variant carries a value; the other is
            // set to its Unknown member.
            if ((Variant.VariantVloc3Rtk9800 == variantType) ||
                (Variant.VariantVloc39800 == variantType))
            {
                Antenna9800 ant9800;
                // Indexes outside 0–3, including -1, give Antenna9800Unknown through the default
                // label.
                switch (index)
                {
                    default:
                    case 0:
                        ant9800 = Antenna9800.Antenna9800Unknown;
                        break;
                    case 1:
                        ant9800 = Antenna9800.Antenna9800Litz;
                        break;
                    case 2:
                        ant9800 = Antenna9800.Antenna9800Enamelled;
                        break;
                    case 3:
                        ant9800 = Antenna9800.Antenna9800LitzRev6b;
                        break;
                }
                pb.Antenna9800Type = ant9800;
                pb.AntennaType = Antenna.AntennaUnknown;
            }
            else
            {
                Antenna ant;
                // Index 6, -1 and any other value outside 1–5 give AntennaUnknown.
                switch (index)
                {
                    default:
                    case 0:
                        ant = Antenna.AntennaUnknown;
                        break;
                    case 1:
                        ant = Antenna.AntennaLitz;
                        break;
                    case 2:
                        ant = Antenna.AntennaEnamelled;
                        break;
                    case 3:
                        ant = Antenna.AntennaLf1;
                        break;
                    case 4:
                        ant = Antenna.AntennaRfh1;
                        break;
                    case 5:
                        ant = Antenna.AntennaLf2;
                        break;
                    case 6:
                        ant = Antenna.AntennaUnknown;
                        break;
                }
                pb.AntennaType = ant;
                pb.Antenna9800Type = Antenna9800.Antenna9800Unknown;
            }

            // Modules
            // 0-3
            index = GetComboBoxIndex(2);
            Modules mods;
            // An index of -1 or any value outside 1–3 gives ModulesUnknown.
            switch (index)
            {
                default:
                case 0:
                    mods = Modules.ModulesUnknown;
                    break;
                case 1:
                    mods = Modules.ModulesBtTxLink;
                    break;
                case 2:
                    mods = Modules.ModulesCellTxLink;
                    break;
                case 3:
                    mods = Modules.ModulesCellBt;
                    break;
            }
            pb.Modules = mods;
            return pb;
        }
        /// <summary>
        /// Applies the wrapped hardware config to the rows, then passes its Lockout to
        /// SetLockStatus.
        /// </summary>
        public void SetPB(Mloc3Hardware cfg)
        {
            FromPB(cfg.HardwareConfig);
            SetLockStatus(cfg.Lockout);
        }

        public Mloc3Hardware GetPB()
        {
            // Wraps ToPB's message together with GetLockStatus's value.
            return new Mloc3Hardware { HardwareConfig = ToPB(), Lockout = GetLockStatus() };
        }
        string SerialNumberToPack
        {
            get
            {
                return serialNumberToPack;
            }
            set
            {
                serialNumberToPack = value;
            }
        }
        /// <summary>
        /// Records the serial for ToPB, and for the raw layout also writes it into the buffer at
        /// once.
        /// </summary>
        public void PackSerialNumber(string serialNum, bool asPBformat)
        {
            SerialNumberToPack = serialNum;
            // ASCII bytes plus a null terminator: "AB12" gives 5 bytes, which the raw layout
            // writes to bytes 64–68. Encoding.ASCII turns characters outside ASCII into '?'.
            byte[] arr = System.Text.Encoding.ASCII.GetBytes(serialNum + '\0');
            if (false == asPBformat)
            {
                // Pack as ascii
                Array.Copy(arr, 0, dataArray, SERIAL_NUM_OFFSET, arr.Length);
                // Cleared after the raw write, so a later ToPB does not carry the serial.
                SerialNumberToPack = null;
            }
        }
        /// <summary>
        /// Returns the serial number from the protobuf message when the buffer holds one, otherwise
        /// from null-terminated ASCII at byte 64.
        /// </summary>
        public string UnpackSerialNumber(int maxLen)
        {
            string serialNumber;
            int iend;
            ushort cfg = ProtobufSerializer.GetConfigWord(dataArray);
            if (ProtobufSerializer.IsProtobufConfig(cfg) &&
                        ProtobufSerializer.IsConfigured(cfg) &&
                        cfg != 0)
            {
                var hw = ProtobufSerializer.ProtoConfigDeserialize<Vloc3HardwareCfg>(dataArray);
                // Returns null when decoding yields no message.
                if (null != hw)
                    return hw.SerialNumber;
                else
                    return null;
            }

            // Reads maxLen+1 bytes so that a serial of maxLen characters still has room for its
            // terminator; maxLen 15 reads bytes 64–79.
            serialNumber = System.Text.Encoding.ASCII.GetString(dataArray, SERIAL_NUM_OFFSET, maxLen + 1);
            // IndexOf gives -1 when the range holds no null byte, and Math.Max raises that to 0,
            // so the result is then an empty string.
            iend = Math.Max(serialNumber.IndexOf('\0'), 0);

            return serialNumber.Remove(iend);
        }
    }
}
