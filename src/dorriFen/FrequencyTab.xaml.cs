using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using dorriFen.protobuf;
using ProtoBuf.gen;

namespace dorriFen
{
    /// <summary>
    /// The frequency table page: the locator's frequencies with their detector mode, filter and
    /// direction options. Its rows (valueOptions) are shared with ProfileFreqTab, which shows the
    /// rows that are on the menu and keeps the user's choice of them. FreqTabModel packs the rows.
    /// </summary>
    public partial class FrequencyTab : CfgTabBase
    {
        private byte[] _da = new byte[8192];

        public override byte[] dataArray
        {
            get { return _da; }
            set { _da = value; }
        }

        /// <summary>The rows; unpacking refills this same collection, so ProfileFreqTab's view of it stays valid.</summary>
        public ObservableCollection<FrequencyTabItem> valueOptions { get; } = new ObservableCollection<FrequencyTabItem>();

        public FrequencyTab()
        {
            InitializeComponent();
            dgFrequencies.ItemsSource = valueOptions;
            // A row added or deleted in the grid is an edit; changes within a row mark the file
            // through FrequencyTabItem.
            valueOptions.CollectionChanged += (s, e) => AppManager.FileDirty = true;

            DownloadTarget = DOWNLOAD_TARGET.FrequencyTable;
            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-frequency-32.png"));
            // Editing the table needs level 2, writing it level 1, as on the features page.
            SecurityLevelEdit = 2;
            SecurityLevelWrite = 1;
            ConfigArea = ProtocolBufferConfig.ConfigAreaType.FrequencyTable;
        }

        public override void UnpackData()
        {
            ushort configWord = ProtobufSerializer.GetConfigWord(dataArray);
            if (ProtobufSerializer.IsProtobufConfig(configWord) && ProtobufSerializer.IsConfigured(configWord) && configWord != 0)
            {
                FromPB(ProtobufSerializer.ProtoConfigDeserialize<Vloc3FreqTableCfg>(dataArray));
            }
            else
            {
                FreqTabModel.Unpack(dataArray, valueOptions);
            }
        }

        public override void PackData(bool asPBformat = false)
        {
            if (asPBformat)
            {
                Vloc3FreqTableCfg cfg = ToPB();
                cfg.Identifier = ProtobufSerializer.UpdateConfigHeader();
                ClearData();
                ProtobufSerializer.ProtoConfigSerialize(cfg).CopyTo(dataArray, 0);
            }
            else
            {
                FreqTabModel.Pack(valueOptions, dataArray);
            }
        }

        public void FromPB(Vloc3FreqTableCfg pb)
        {
            FreqTabModel.FromPB(pb, valueOptions);
        }

        public Vloc3FreqTableCfg ToPB()
        {
            return FreqTabModel.ToPB(valueOptions);
        }

        public void SetPB(Mloc3FreqTable cfg)
        {
            FromPB(cfg.FrequencyTableConfig);
            SetLockStatus(cfg.Lockout);
        }

        public Mloc3FreqTable GetPB()
        {
            return new Mloc3FreqTable { FrequencyTableConfig = ToPB(), Lockout = GetLockStatus() };
        }
    }
}
