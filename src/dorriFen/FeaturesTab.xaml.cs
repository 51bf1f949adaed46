/*
 * Presents a fixed set of feature settings as DataGrid rows and converts them to and from a
 * configuration byte buffer. A row with a single string is a checkbox, and a row with several
 * strings is a combo box whose first string stands for index 0. UnpackData and UnpackFilename
 * first test the buffer's config word. A protobuf image is deserialized into a Vloc3FeaturesCfg
 * and mapped onto the rows by FromPB; otherwise each row is read from an inverted 16-bit
 * little-endian word at an offset taken from its configured position. PackData writes either form,
 * and the protobuf form takes its config name from a value stored earlier by PackFilename, so
 * PackFilename must run before PackData(true).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using dorriFen.protobuf;
using ProtoBuf.gen;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for FeaturesTab.xaml
    /// </summary>
    public partial class FeaturesTab : CfgTabBase
   
    {
        /// <summary>
        /// Backing buffer for dataArray, 8192 bytes. The raw layout uses bytes 0–1 for the marker
        /// word, two bytes per feature position from byte 2, and a UTF-16 config name from byte 64.
        /// The protobuf form is copied in from byte 0.
        /// </summary>
        private byte [] _da = new byte[8192];
        /// <summary>
        /// Config name held between PackFilename(name, true) and PackData(true), where ToPB puts it
        /// into ConfigName. The raw path clears it to null after writing the name into the buffer.
        /// </summary>
        private string filenameToPack;
        /// <summary>
        /// With positions 0 to 9, the feature words occupy only bytes 2–21, so a name starting here
        /// does not overlap them.
        /// </summary>
        private const int CFG_FILENAME_OFFSET = 64;

        /// <summary>
        /// The setter replaces the whole buffer, so later packing and unpacking work on the
        /// caller's array and are bounded by its length.
        /// </summary>
        public override byte[] dataArray
        {
            get
            {
                return _da;
            }
            set
            {
                _da = value;
            }
        }


        /// <summary>
        /// Must stay declared above va. Static field initializers run in textual order, so if this
        /// moved below va, it would still be null when va is built and the prefixed labels would
        /// lose the model text.
        /// </summary>
        static string vLoc3_5k_6k = "vLoc3-5000/6000";   // this configuration affects only 5k and 6k models

        /// <summary>
        /// collection of features and the config word positions associated with them
        /// </summary>
        static FeatureItem[] va = {     new FeatureItem(new string[] { Properties.Resources.BluetoothFormat,  Properties.Resources.BluetoothFormat1, Properties.Resources.BluetoothFormat2, Properties.Resources.BluetoothFormat3}, 0u),
                                  new FeatureItem(new string[] { vLoc3_5k_6k + " " + Properties.Resources.SiSPhaseAngle}, 1u),
                                  new FeatureItem(new string[] { vLoc3_5k_6k + " " + Properties.Resources.LeftRightArrows  }, 2u),
                                  new FeatureItem(new string[] {vLoc3_5k_6k + " " +  Properties.Resources.CentreLine }, 3u),
                                  new FeatureItem(new string[] { vLoc3_5k_6k + " " + Properties.Resources.CompassArrow }, 5u),
                                  new FeatureItem(new string[] { Locator.VariantNames[6] + " " + Properties.Resources.LineFrequency, "32768 Hz", "83077 Hz"}, 4u),
                                  new FeatureItem(new string[] { Locator.VariantNames[3] + " " + Properties.Resources.FootOffMapping }, 6u),
                                  new FeatureItem(new string[] { Properties.Resources.BackgroundLogging }, 7u),
                                  new FeatureItem(new string[] { Properties.Resources.EnforceTicketUse }, 8u),
                                  new FeatureItem(new string[] { Properties.Resources.StartPauseLogging }, 9u),
        };

        /// <summary>
        /// Holds one FeaturesItemString per va entry, in va order. FromPB and ToPB address rows by
        /// this order: row 0 is the Bluetooth format combo, row 5 is the line-frequency combo and
        /// the rest are checkboxes. The raw byte offsets instead use each row's index, which is not
        /// its row number: rows 4 and 5 carry positions 5 and 4.
        /// </summary>
        ObservableCollection<FeaturesItemString> valueOptions = new ObservableCollection<FeaturesItemString>();  // this is the internal collection of data that's bound to the DataGrid


        /// <summary>
        /// Fills the grid from va before anything else runs, so the pack and unpack methods can
        /// address rows by number from construction onward.
        /// </summary>
        public FeaturesTab()
        {
            InitializeComponent();

            // bind a collection of strings to the grid
            dgFeatures.ItemsSource = valueOptions;

            for (int i = 0; i < va.Length; i++)
            {
                // Row i keeps va[i]'s strings and its config word position, which UnpackData and
                // PackData turn into a byte offset.
                valueOptions.Add(new FeaturesItemString() { ValueArray = va[i].featureItem, index = va[i].position});
            }
            // Settings inherited from CfgTabBase; this class only assigns them.
            DownloadTarget = DOWNLOAD_TARGET.SoftwareConfig;

            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Report Card-32.png"));
            SecurityLevelEdit = 2;
            SecurityLevelWrite = 1;
            ConfigArea = ProtocolBufferConfig.ConfigAreaType.Features;
        }

        /// <summary>
        /// Selects an option by setting the row's MyProp to the string at comboIndex. A negative
        /// index, as GetComboBoxIndex returns for no match, or a row beyond the grid leaves the row
        /// unchanged.
        /// </summary>
        private void SetComboBoxIndex(int rowIndex, int comboIndex)
        {
            if (rowIndex < dgFeatures.Items.Count && comboIndex >= 0)
            {
                valueOptions[rowIndex].MyProp = valueOptions[rowIndex].ValueArray[comboIndex];
            }
        }

        /// <summary>
        /// Returns the position of the row's MyProp text in its ValueArray, where 0 means the first
        /// string is selected. It returns -1 when the row is beyond the grid or the text matches no
        /// option.
        /// </summary>
        private int GetComboBoxIndex(int rowIndex)
        {
            int idx = -1;

            if (rowIndex < dgFeatures.Items.Count )
            {
                idx = Array.IndexOf<string>(valueOptions[rowIndex].ValueArray, valueOptions[rowIndex].MyProp);
            }

            return idx;
        }

        /// <summary>
        /// read binary data and put the results into the UI
        /// </summary>
        public override void UnpackData()
        {
            ushort v; //value of the set bit

            // Raw feature words start after the 2-byte marker word at bytes 0–1.
            int dgPos = 2;   // position in array

            ushort configWord = ProtobufSerializer.GetConfigWord(dataArray);
           
            // A non-zero config word that ProtobufSerializer reports as a configured protobuf
            // header sends the whole buffer to the protobuf decoder and skips the raw layout.
            if (ProtobufSerializer.IsProtobufConfig(configWord) && ProtobufSerializer.IsConfigured(configWord) && configWord != 0)
            {
                Vloc3FeaturesCfg pbc = ProtobufSerializer.ProtoConfigDeserialize<Vloc3FeaturesCfg>(dataArray);
                // FromPB ignores a null message, so a decode that yields null leaves the rows as
                // they were.
                FromPB(pbc);

                return;
            }

            for (int i = 0; i < dgFeatures.Items.Count; i++)
            {
                // The offset comes from the row's position, not its row number: position 4 gives
                // 4*2+2, byte 10.
                int byteIdx = ((int)valueOptions[i].index * 2) + dgPos;

                // Little-endian, low byte first: bytes FE FF give 0xFFFE.
                v = (ushort)((ushort)dataArray[byteIdx] | (ushort)(dataArray[byteIdx + 1] << 8));
                // Stored words are inverted, so 0xFFFE becomes 1 and an all-0xFF word becomes 0.
                v = (ushort)~v;

                if (valueOptions[i].ValueArray.Length == 1)
                {
                    // this row represents a checkbox, do a simple test to see if the bit is set
                    bool checkVal = ((v & 0x01) != 0);
                    // Only bit 0 counts: a stored 0xFFFE unpacks as checked and 0xFFFF as
                    // unchecked.
                    valueOptions[i].OptionChecked = checkVal;
                }
                else
                {
                    // this row represents a combo box, do a quick search to see 
                    int idx = 0;
                    // Valid combo values run from 1 to Length-1. For the three-string
                    // line-frequency row, 1 and 2 select an option, while 0 or any larger value
                    // leaves idx at 0, the first string.
                    if ((v > 0) && (v < valueOptions[i].ValueArray.Length))
                    {
                        idx = v;
                    }
                    else if (idx > 0)
                    {
                        v = (ushort)(1 << (idx - 1));         // update the invalid value to the first configured one
                    }

                    SetComboBoxIndex(i, idx);
                }


            }
        }

        /// <summary>
        /// write the data in the UI to a byte array
        /// </summary>
        /// <returns></returns>
        public override void PackData(bool asPBformat = false)
        {
            // The protobuf branch returns early, so the FE FF marker at the end of the method is
            // written only for the raw layout.
            if (asPBformat)
            {
                // do a simple write out
                var pbData = ToPB();
                // Sets the message's Identifier header from ProtobufSerializer before serializing.
                pbData.Identifier = ProtobufSerializer.UpdateConfigHeader();
                // The serialized bytes are copied from offset 0; bytes past their length keep
                // their previous contents.
                ProtobufSerializer.ProtoConfigSerialize<Vloc3FeaturesCfg>(pbData).CopyTo(dataArray, 0);
                return;
            }
            else
            {
                ushort v;   // value of the word

                for (int i = 0; i < dgFeatures.Items.Count; i++)
                {
                    // Reset for each row, so an unchecked box, or a combo at index 0 or -1, stores
                    // 0.
                    v = 0;
                    if (valueOptions[i].ValueArray.Length == 1)
                    {
                        // this is a checkbox
                        if (valueOptions[i].OptionChecked)
                        {
                            v = 0x1;
                        }
                    }
                    else
                    {
                        // this is a combo box
                        int idx = GetComboBoxIndex(i);
                        // Index 0 (the first string) and -1 (no match) both pack as 0, which
                        // UnpackData reads back as index 0.
                        if (idx > 0)
                        {
                            v = (ushort)idx;
                        }
                    }

                    // Uses the same offset rule as UnpackData, based on the row's position, so the
                    // compass-arrow row (position 5) lands at bytes 12–13.
                    int byteIdx = ((int)valueOptions[i].index * 2) + 2;

                    // For example, combo index 2 becomes 0xFFFD and is stored as FD FF, and an
                    // unchecked box is stored as FF FF.
                    v = (ushort)~v;     // invert the value so that set bits (preferences) are zero in the UI

                    dataArray[byteIdx] = (byte)(v & 0xFF);
                    dataArray[byteIdx + 1] = (byte)((v >> 8) & 0xFF);
                }
            }

            // lastly, write the 0xFF, 0xFE word at the first position to mark the cfg
            dataArray[0] = 0xFE;
            // Together with the 0xFE in byte 0, this gives the little-endian word 0xFFFE at bytes
            // 0–1.
            dataArray[1] = 0xFF;
        }

        /// <summary>
        /// store the filename to pack until the later call to PackData(isPB)
        /// </summary>
        private string FilenameToPack
        {
            get
            {
                return filenameToPack;
            }
            set
            {
                filenameToPack = value;
            }
        }


        /// <summary>
        /// Records the name for the protobuf path, or writes it into the buffer at once for the raw
        /// layout.
        /// </summary>
        public void PackFilename(string filename, bool asPBformat)
        {
            // Kept so that a following PackData(true) can place the name in the protobuf message
            // through ToPB.
            FilenameToPack = filename;      // store it for later

            // encoding formats a Unicode char as two bytes, little endian.  Only ASCII chars are used
            byte[] nameBytes = Encoding.Unicode.GetBytes(filename + "\0");

            // In the raw layout, the UTF-16LE bytes, including the terminator, go straight into
            // the buffer: "AB" gives 6 bytes at 64–69.
            if (!asPBformat)
            {
                Array.Copy(nameBytes, 0, dataArray, CFG_FILENAME_OFFSET, nameBytes.Length);
                
                // Cleared once written, so a later ToPB does not also put the name into
                // ConfigName.
                FilenameToPack = null;
            }
        }

        /// <summary>
        /// Returns the config name from the protobuf message when the buffer holds one, otherwise
        /// by decoding UTF-16 text at byte 64.
        /// </summary>
        public string UnpackFilename(int maxLen)
        {
            ushort configWord = ProtobufSerializer.GetConfigWord(dataArray);

            // Uses the same non-zero, configured-protobuf test as UnpackData.
            if (ProtobufSerializer.IsProtobufConfig(configWord) && ProtobufSerializer.IsConfigured(configWord) && configWord != 0)
            {
                Vloc3FeaturesCfg pbc = ProtobufSerializer.ProtoConfigDeserialize<Vloc3FeaturesCfg>(dataArray);
                if (pbc != null)
                {
                    // extract the name.  Much easier
                    return pbc.Features.ConfigName;
                }
                else
                {
                    // Returns null when the protobuf decode yields no message.
                    return null;
                }
            }

            // Reads (maxLen+1)*2 bytes, so maxLen 31 reads 64 bytes, bytes 64–127.
            string filename = Encoding.Unicode.GetString(dataArray, CFG_FILENAME_OFFSET, (maxLen + 1) * 2); // read 1 extra char (the terminating \0)

            // strip off the terminating null char sequence
            int idx = Math.Max(filename.IndexOf('\0'), 0);
            // IndexOf gives -1 when the range holds no null char, and Math.Max raises that to 0,
            // so the result is then an empty string.
            return filename.Remove(idx);
        }

        /// <summary>
        /// update the UI
        /// </summary>
        /// <param name="pb"></param>
        public void FromPB(Vloc3FeaturesCfg pb)
        {
            // A null message leaves the rows unchanged.
            if (pb != null)
            {
                int idx = 0;

                // Each idx++ steps through the rows in va order, so these assignments must follow
                // that order. The enum values are used directly as option indexes.
                SetComboBoxIndex(idx++, (int)pb.Features.ObpFormat);
                valueOptions[idx++].OptionChecked = pb.Features.SisPhaseAngle5000;
                valueOptions[idx++].OptionChecked = pb.Features.LrArrows5000;
                valueOptions[idx++].OptionChecked = pb.Features.CentreLine5000;
                valueOptions[idx++].OptionChecked = pb.Features.CompassArrow5000;
                SetComboBoxIndex(idx++, (int)pb.Features.CamLineFrequency);
                valueOptions[idx++].OptionChecked = pb.Features.DmFootOffMapping;
                valueOptions[idx++].OptionChecked = pb.Features.BackgroundLogging;
                valueOptions[idx++].OptionChecked = pb.Features.EnforceTicketUse;
                valueOptions[idx++].OptionChecked = pb.Features.StartPauseLogging;
            }
        }

        /// <summary>
        /// use the PB schema to create a protobuf version
        /// </summary>
        public Vloc3FeaturesCfg ToPB()
        {
            // Reads the rows in the same order FromPB writes them, casting each of the two combo
            // rows' option index to its enum.
            int idx = 0;
            var retConfig = new Vloc3FeaturesCfg();

            var features = new Vloc3Features();
            features.ObpFormat = (ObpFormat)GetComboBoxIndex(idx++);
            features.SisPhaseAngle5000 = valueOptions[idx++].OptionChecked;
            features.LrArrows5000 = valueOptions[idx++].OptionChecked;
            features.CentreLine5000 = valueOptions[idx++].OptionChecked;
            features.CompassArrow5000 = valueOptions[idx++].OptionChecked;
            features.CamLineFrequency = (CamLineF)GetComboBoxIndex(idx++);
            features.DmFootOffMapping = valueOptions[idx++].OptionChecked;
            features.BackgroundLogging = valueOptions[idx++].OptionChecked;
            features.EnforceTicketUse = valueOptions[idx++].OptionChecked;
            features.StartPauseLogging = valueOptions[idx++].OptionChecked;
            // Null unless the last PackFilename call was made with asPBformat true.
            features.ConfigName = FilenameToPack;

            retConfig.Features = features;

            return retConfig;
        }

        /// <summary>
        /// Applies the wrapped features config to the rows, then passes its Lockout to
        /// SetLockStatus.
        /// </summary>
        public void SetPB(Mloc3Features cfg)
        {
            FromPB(cfg.FeaturesConfig);
            SetLockStatus(cfg.Lockout);
        }

        public Mloc3Features GetPB()
        {
            // Wraps ToPB's message together with GetLockStatus's value.
            return new Mloc3Features() { FeaturesConfig = ToPB(), Lockout = GetLockStatus() };
        }
    }


    /// <summary>
    /// Chooses the grid cell template for a feature row.
    /// </summary>
    public class FeaturesCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StandardTemplate { get; set; }
        public DataTemplate CheckboxTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FeaturesItemString i = item as FeaturesItemString;
            if (i == null)
            {
                // Items that are not FeaturesItemString get the base selector's result.
                return base.SelectTemplate(item, container); 
            }
            
            // Applies the same single-string test that UnpackData and PackData use to treat a row
            // as a checkbox.
            if (i.ValueArray.Length == 1)
            {
                return CheckboxTemplate;
            }
            else
            {
                return StandardTemplate;                
            }
        }
    }
}
