/*
 * A configuration tab that stores, for each row of a shared FrequencyTabItem collection, whether
 * the user shows that frequency on the menu and on a function key. UnpackData and PackData move
 * these flags between the rows and dataArray, either as a Vloc3FrequenciesCfg protobuf message or
 * as one legacy 16-bit word per row starting at byte 2. The grid shows only rows whose onMenu is
 * true. GetPB and SetPB wrap the profile together with the lock status from CfgTabBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using System.ComponentModel;
using dorriFen.protobuf;
using ProtoBuf.gen;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for ProfileFreqTab.xaml
    /// </summary>
    public partial class ProfileFreqTab : CfgTabBase
    {
        /// <summary>
        /// Bits of a legacy row word. They are stored inverted, so a cleared bit means the option
        /// is on.
        /// </summary>
        const ushort FREQ_USER_SELECTED = 0x0001;
        const ushort FREQ_USER_ENABLED = 0x0002;

        public override byte[] dataArray { get { return _da; } set { _da = value; } }
        /// <summary>
        /// Page buffer of 65536 bytes. The legacy layout uses its first 2 + 2 × rows bytes.
        /// </summary>
        private byte[] _da = new byte[65536];

        private ObservableCollection<FrequencyTabItem> _valueOptions = new ObservableCollection<FrequencyTabItem>();

        private CollectionViewSource _itemSourceList;
        public ICollectionView Itemlist;

        public ProfileFreqTab(ObservableCollection<FrequencyTabItem> va)
        {
            InitializeComponent();

            this.valueOptions = va;
            _itemSourceList = new CollectionViewSource() { Source = va };
            Itemlist = _itemSourceList.View;
            Predicate<object> startWith;
            // The filter uses the table's own onMenu flag, not userOnMenu, so the grid lists every
            // frequency the table puts on the menu, whatever the user has chosen.
            startWith = (item) => ((FrequencyTabItem)item).onMenu == true;
            Itemlist.Filter = startWith;
            dgProfileFreq.ItemsSource = Itemlist;

            DownloadTarget = DOWNLOAD_TARGET.FrequencyProfile;
            SupervisorLock = 0;
            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Grid 2-32.png"));
            imageUnlocked = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Grid 2-32G.png"));
            imageLocked1 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Grid 2-32A.png"));
            imageLocked2 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Grid 2-32R.png"));
            SecurityLevelEdit = 0;
            SecurityLevelWrite = 0;
            ConfigArea = ProtocolBufferConfig.ConfigAreaType.FrequencyProfile;
        }

        public ObservableCollection<FrequencyTabItem> valueOptions
        {
            get { return _valueOptions; }
            set { _valueOptions = value; }
        }
        /// <summary>
        /// With no rows it returns without reading. A legacy word of 0xFFFD has the enabled bit
        /// (0x0002) cleared and the selected bit set, which gives on menu and not on key. A row is
        /// on key only if it is also on menu, and an erased word 0xFFFF clears both flags.
        /// </summary>
        public override void UnpackData()
        {
            int i, count;
            count = _valueOptions.Count;
            if (count == 0)
                return;

            ushort configWord;
            configWord = ProtobufSerializer.GetConfigWord(dataArray);

            if (ProtobufSerializer.IsProtobufConfig(configWord) &&
                ProtobufSerializer.IsConfigured(configWord) &&
                configWord != 0)
            {
                var pbCfg = ProtobufSerializer.ProtoConfigDeserialize<Vloc3FrequenciesCfg>(dataArray);
                FromPB(pbCfg);
            }
            else
            {
                int byteOffset = 2;
                for (i = 0; i < count; i++)
                {
                    ushort val = (ushort)(dataArray[byteOffset] + (dataArray[byteOffset + 1] << 8));
                    bool freqOnMenu = (val & FREQ_USER_ENABLED) == 0;
                    bool freqOnKey = ((val & FREQ_USER_SELECTED) == 0) && freqOnMenu;
                    valueOptions[i].userOnMenu = freqOnMenu;
                    valueOptions[i].userOnKey = freqOnKey;
                    byteOffset += 2;
                }
            }
        }

        /// <summary>
        /// For legacy output, a row on the menu but not on a key gives flags 0x0002, which become
        /// 0xFFFD after inversion and are stored as FD FF. Bytes 0-1 are set to 0xFFFE only when at
        /// least one row has an option on; otherwise they keep their old value. The protobuf output
        /// is copied from byte 0, and bytes after its end are left unchanged.
        /// </summary>
        public override void PackData(bool asPBformat = false)
        {
            int i, byteOffset, count;
            ushort flags;
            ushort allWords = 0xffff;

            count = _valueOptions.Count;
            if (count == 0)
                return;

            if (asPBformat)
            {
                var pbCfg = ToPB();
                pbCfg.Identifier = ProtobufSerializer.UpdateConfigHeader();
                ProtobufSerializer.ProtoConfigSerialize<Vloc3FrequenciesCfg>(pbCfg).CopyTo(dataArray, 0);
                return;
            }
            byteOffset = 2;
            for (i = 0; i < count; i++)
            {
                flags = 0x0000;
                if (valueOptions[i].userOnMenu)
                    flags |= FREQ_USER_ENABLED;
                if (valueOptions[i].userOnKey)
                    flags |= FREQ_USER_SELECTED;
                flags = (ushort)~flags;
                dataArray[byteOffset + 0] = (byte)(flags & 0xff);
                dataArray[byteOffset + 1] = (byte)((flags >> 8) & 0xff);
                allWords &= flags;
                byteOffset += 2;
            }
            if (allWords != 0xffff)
            {
                dataArray[0] = 0xfe;
                dataArray[1] = 0xff;
            }
        }

        /// <summary>
        /// A null message or profile leaves the rows unchanged. Profile entries beyond the last row
        /// are ignored.
        /// </summary>
        public void FromPB(Vloc3FrequenciesCfg pb)
        {
            if (pb != null && pb.UserFreqProfile != null)
            {
                // The profile can hold fewer frequencies than the table when the table has grown
                // since the profile was written; the rows past its end keep their values.
                var count = Math.Min(valueOptions.Count, pb.UserFreqProfile.Frequencies.Count);
                for (int i = 0; i < count; i++)
                {
                    var enabled = pb.UserFreqProfile.Frequencies[i].OnMenu;
                    var selected = pb.UserFreqProfile.Frequencies[i].OnFKey;
                    valueOptions[i].userOnMenu = enabled;
                    valueOptions[i].userOnKey = selected;
                }
            }
        }
        /// <summary>
        /// Writes one entry per row, in row order, so FromPB can pair the entries back by index.
        /// </summary>
        public Vloc3FrequenciesCfg ToPB()
        {
            var pb = new Vloc3FrequenciesCfg();
            var fPb = new Vloc3UserFreqProfile();
            var count = valueOptions.Count;

            for (int i = 0; i < count; i++)
            {
                var uFref = new UserFreqProfile
                {
                    OnMenu = valueOptions[i].userOnMenu,
                    OnFKey = valueOptions[i].userOnKey
                };

                fPb.Frequencies.Add(uFref);
            }
            pb.UserFreqProfile = fPb;
            return pb;
        }

        /// <summary>
        /// Applies the flags first and then the lock status from the same message.
        /// </summary>
        public void SetPB(Mloc3Frequencies cfg)
        {
            FromPB(cfg.FrequenciesConfig);
            SetLockStatus(cfg.Lockout);
        }

        public Mloc3Frequencies GetPB()
        {
            return new Mloc3Frequencies
            {
                FrequenciesConfig = ToPB(),
                Lockout = GetLockStatus()
            };
        }

        /// <summary>
        /// Counts the rows in the collection and in the filtered view, once through LINQ and once
        /// by enumeration. The counts are not returned.
        /// </summary>
        internal void testMe()
        {
            int n, c;
            n = _valueOptions.Count;
            c = _itemSourceList.View.Cast<object>().Count();
            int lm = 0;
            foreach (var item in _itemSourceList.View)
                lm++;
        }
    }
}
