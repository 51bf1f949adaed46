/*
 * Shows the geographic options as grid rows, one per entry in va, and converts them to and from a
 * byte buffer in one of two formats. UnpackData reads either a protocol buffer image or a legacy
 * layout of inverted 16-bit words, and PackData writes whichever format the caller asks for.
 * FromPB and ToPB map the rows by position to the protocol buffer fields, so row order must match
 * va. SetPB and GetPB wrap the same mapping together with the lock status.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using dorriFen.protobuf;
using ProtoBuf.gen;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for GeographicOptionsTab.xaml
    /// </summary>
    public partial class GeographicOptionsTab : CfgTabBase
    {
        /// <summary>
        /// Grid rows, built in the constructor in va order; a row with a one-element ValueArray is
        /// a checkbox, and a longer one is a choice list.
        /// </summary>
        private ObservableCollection<GeographicOptionsItemString> valueOptions = new ObservableCollection<GeographicOptionsItemString>();

        public override byte[] dataArray {
            get { return _da; }
            set { _da = value; }
        }
        /// <summary>
        /// Backing buffer of 8192 bytes; both PackData formats write into it from offset 0.
        /// </summary>
        private byte[] _da = new byte[8192];

        public GeographicOptionsTab()
        {
            InitializeComponent();

            // Binds before the rows are added, so each Add shows up in the grid through the
            // collection's change notifications.
            dgOptions.ItemsSource = valueOptions;

            for (int j = 0; j < va.Length; j++)
            {
                valueOptions.Add(new GeographicOptionsItemString { ValueArray = va[j] });
            }

            DownloadTarget = DOWNLOAD_TARGET.GeographicOptions;
            SupervisorLock = 0;


            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-user-location-32.png"));
            imageUnlocked = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-user-location-32G.png"));
            imageLocked1 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-user-location-32A.png"));
            imageLocked2 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-user-location-32R.png"));

            SecurityLevelEdit = 0;
            SecurityLevelWrite = 0;

            PageIntroducedAtFileVersion = 2;
            locatorTargetAddress = 0x7FC000;
            ConfigArea = ProtocolBufferConfig.ConfigAreaType.GeographicalOptions;
        }

        /// <summary>
        /// One inner array per row; only the first has more than one element and so becomes a
        /// choice list.
        /// </summary>
        static string[][] va = new string[][]
        {
                new string[] { Properties.Resources.RadioBand, Properties.Resources.Europe, Properties.Resources.USA, Properties.Resources.ROWwide },
                new string[] { Properties.Resources.NewSurveyPrompt },
                new string[] { Properties.Resources.LocateScreenSelect },
                new string[] { Properties.Resources.NMEA0183GNSSBluetooth },
                new string[] { Properties.Resources.OpenBluetoothGuidance },
                new string[] { Locator.VariantNames[6]+" 32.8k Agilios" },
        };

        /// <summary>
        /// Selects a choice by its position in the row's ValueArray; a negative index leaves the
        /// current selection unchanged.
        /// </summary>
        private void SetComboBoxIndex(int rowIndex, int comboIndex)
        {
            if ((rowIndex < dgOptions.Items.Count) && (comboIndex >= 0))
            {
                valueOptions[rowIndex].MyProp = valueOptions[rowIndex].ValueArray[comboIndex];
            }
        }

        /// <summary>
        /// Returns -1 when the row is out of range or when MyProp matches no entry in ValueArray.
        /// </summary>
        private int GetComboBoxIndex(int rowIndex)
        {
            int index = -1;
            if (rowIndex < dgOptions.Items.Count)
            {
                index = Array.IndexOf(valueOptions[rowIndex].ValueArray, valueOptions[rowIndex].MyProp);
                
            }
            return index;
        }


        public override void UnpackData()
        {
            int bb;
            ushort inVal;
            bool b;

            // Change of storage format to Protocol Buffers
            ushort protoHeader = dorriFen.protobuf.ProtobufSerializer.GetConfigWord(dataArray);
            // Takes the protocol buffer path only when the header word is marked both as protobuf
            // and as configured and is nonzero; anything else is read as the legacy word layout.
            if ((dorriFen.protobuf.ProtobufSerializer.IsProtobufConfig(protoHeader)) && (dorriFen.protobuf.ProtobufSerializer.IsConfigured(protoHeader)) && (protoHeader != 0))
            {
                var extracted = dorriFen.protobuf.ProtobufSerializer.ProtoConfigDeserialize<Vloc3OptionsCfg>(dataArray);
                FromPB(extracted);
            }
            else
            { 
                // Legacy words start at offset 2, after the two header bytes that PackData writes.
                bb = 2;

                for (int j = 0; j < dgOptions.Items.Count; j++)
                {
                    {
                        // Little-endian word, inverted so that 0xFFFF reads as 0. Example: bytes
                        // 0xFE, 0xFF give 0xFFFE, which inverts to 1 and ticks a checkbox.
                        inVal = (ushort)((dataArray[bb] | (dataArray[bb + 1] << 8)));
                        inVal = (ushort)~inVal;
                        if (valueOptions[j].ValueArray.Length == 1)
                        {
                            // Only bit 0 decides a checkbox row.
                            b = (inVal & 0x0001) != 0;
                            valueOptions[j].OptionChecked = b;
                        }
                        else
                        {
                            int n = 0;
                            // A stored value past the end of the row's choice list is read as 0
                            // rather than indexing past ValueArray in SetComboBoxIndex. Example: a
                            // radio band word of 0xFFFB inverts to 4, one past the last index 3.
                            if ((inVal > 0) && (inVal < valueOptions[j].ValueArray.Length))
                            {
                                n = inVal;
                            }

                            SetComboBoxIndex(j, n);
                        }

                    }
                    bb += 2;
                }
            }
        }
        public override void PackData(bool asPBformat = false)
        {
            if (asPBformat)
            {
                // The rows become a Vloc3OptionsCfg, and its identifier is stamped before
                // serialising; Array.CopyTo throws if the result is longer than dataArray.
                var writer = ToPB();
                writer.Identifier = dorriFen.protobuf.ProtobufSerializer.UpdateConfigHeader();
                dorriFen.protobuf.ProtobufSerializer.ProtoConfigSerialize<Vloc3OptionsCfg>(writer).CopyTo(this.dataArray, 0);
            }
            else
            {
                ushort inVal;
                int index;


                int i = 2;

                for (int j = 0; j < dgOptions.Items.Count; j++)
                {
                    {
                        // Starts from 0 so that an unchecked box, a first choice, or an unmatched
                        // choice (index -1) are all stored as 0.
                        inVal = 0;

                        if (valueOptions[j].ValueArray.Length == 1)
                        {
                            if (valueOptions[j].OptionChecked == true) inVal = 0x0001;
                        }
                        else
                        {
                            index = GetComboBoxIndex(j);
                            if (index > 0)
                            {
                                inVal = (ushort)index;
                            }
                        }
                        // Stored inverted, matching UnpackData. Example: choice index 2 becomes
                        // 0xFFFD, written as bytes 0xFD, 0xFF.
                        inVal = (ushort)~inVal;
                        dataArray[i] = (byte)(inVal & 0xff);
                        dataArray[i + 1] = (byte)((inVal >> 8) & 0xff);
                    }
                    i += 2;
                }
                // Header bytes at offsets 0 and 1, which the word loop skips.
                dataArray[0] = (byte)('þ');
                dataArray[1] = (byte)('ÿ');
            }
        }
        public void FromPB(Vloc3OptionsCfg pb)
        {
            // A null message leaves every row unchanged.
            if (pb != null)
            {
                int i = 0;

                // Each post-increment walks the rows in va order: row 0 is the radio band choice
                // and rows 1 to 5 are the checkboxes.
                SetComboBoxIndex(i++, (int)pb.Options.RadioBand);
                valueOptions[i++].OptionChecked = pb.Options.NewSurveyPrompt;
                valueOptions[i++].OptionChecked = pb.Options.LocateScreenSelect;
                valueOptions[i++].OptionChecked = pb.Options.Nmea0183GnssBt;
                valueOptions[i++].OptionChecked = pb.Options.ObpGuidance;
                valueOptions[i++].OptionChecked = pb.Options.Cam32p8kAgilios;
            }
        }

        public Vloc3OptionsCfg ToPB()
        {
            int i = 0;

            var cfg = new Vloc3OptionsCfg();
            var options = new Vloc3Options();

            // The radio band is stored as the selected choice's position in row 0's ValueArray.
            options.RadioBand = (RadioBand)GetComboBoxIndex(i++);
            options.NewSurveyPrompt = valueOptions[i++].OptionChecked;
            options.LocateScreenSelect = valueOptions[i++].OptionChecked;
            options.Nmea0183GnssBt = valueOptions[i++].OptionChecked;
            options.ObpGuidance = valueOptions[i++].OptionChecked;
            options.Cam32p8kAgilios = valueOptions[i++].OptionChecked;

            cfg.Options = options;

            return cfg;
        }

        public void SetPB(Mloc3Options cfg)
        {
            // Applies the options first and then the lock status held by the base tab.
            FromPB(cfg.OptionsConfig);
            SetLockStatus(cfg.Lockout);
        }

        public Mloc3Options GetPB()
        {
            var cfg = new Mloc3Options();

            cfg.OptionsConfig = ToPB();
            cfg.Lockout = GetLockStatus();

            return cfg;
        }
    }

    public class GeographicOptionsCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StandardTemplate { get; set; }
        public DataTemplate CheckboxTemplate { get; set; }

        /// <summary>
        /// Picks the cell template from the same one-element test that the pack and unpack code
        /// uses; items of any other type fall back to the base selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var col = item as GeographicOptionsItemString;
            if (col == null)
                return base.SelectTemplate(item, container);

            if (col.ValueArray.Length == 1)
                return CheckboxTemplate;

            return StandardTemplate;
        }

    }
}
