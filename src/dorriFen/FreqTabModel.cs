using System;
using System.Collections.Generic;
using System.Text;
using dorriFen.protobuf;
using S = dorriFen.FrequencyTabItem;

namespace dorriFen
{
    /// <summary>
    /// The frequency table page (DOWNLOAD_TARGET.FrequencyTable) packed and unpacked, for
    /// FrequencyTab, whose rows (FrequencyTabItem) ProfileFreqTab shares.
    /// <para>Legacy layout: bytes 0-1 the config word 0xFFFE, as the other legacy pages write it
    /// (0xFFFF is an erased page, which holds no table); bytes 2-3 the number of frequencies N;
    /// then N records of RecordLength bytes: the frequency in Hz (4 bytes), the status word of
    /// FrequencyTabItem.Status (4 bytes) and the label, ASCII ended by a zero, in LabelLength
    /// bytes. Numbers are little-endian.</para>
    /// <para>Protobuf: Vloc3FreqTableCfg, one Vloc3Frequency per row, in row order. Its fields are
    /// the status word's: on menu and on key, detector mode and filter bandwidth (the word's
    /// indices are the enums' values), the direction method (SD1, SD2, SiS, 8k FF, LF FF), fault
    /// find, local oscillator tracking, sonde only and TX link passive. The datasonde flag has no
    /// field there and is not written.</para>
    /// </summary>
    public static class FreqTabModel
    {
        public const ushort ConfiguredWord = 0xFFFE;
        public const int HeaderLength = 4;
        public const int LabelLength = 24;
        public const int RecordLength = 8 + LabelLength;

        /// <summary>Writes the rows in the legacy layout; the rest of the page is erased.</summary>
        public static void Pack(IList<FrequencyTabItem> items, byte[] page)
        {
            int count = Math.Min(items.Count, (page.Length - HeaderLength) / RecordLength);
            for (int i = 0; i < page.Length; i++)
                page[i] = 0xff;
            BitConverter.GetBytes(ConfiguredWord).CopyTo(page, 0);
            BitConverter.GetBytes((ushort)count).CopyTo(page, 2);
            for (int i = 0; i < count; i++)
            {
                int at = HeaderLength + i * RecordLength;
                BitConverter.GetBytes(items[i].theFrequency).CopyTo(page, at);
                BitConverter.GetBytes(items[i].Status).CopyTo(page, at + 4);
                byte[] label = Encoding.ASCII.GetBytes(items[i].englishText ?? "");
                int length = Math.Min(label.Length, LabelLength - 1);
                Array.Copy(label, 0, page, at + 8, length);
                page[at + 8 + length] = 0;
            }
        }

        /// <summary>
        /// Replaces the rows with those of a legacy page. An erased page, or one whose count does
        /// not fit the page, leaves no rows.
        /// </summary>
        public static void Unpack(byte[] page, IList<FrequencyTabItem> items)
        {
            items.Clear();
            if (ProtobufSerializer.GetConfigWord(page) == 0xFFFF)
                return;
            int count = BitConverter.ToUInt16(page, 2);
            if (HeaderLength + count * RecordLength > page.Length)
                return;
            for (int i = 0; i < count; i++)
            {
                int at = HeaderLength + i * RecordLength;
                string label = Encoding.ASCII.GetString(page, at + 8, LabelLength).Split('\0')[0];
                FrequencyTabItem item = new FrequencyTabItem { theFrequency = BitConverter.ToUInt32(page, at), englishText = label };
                item.Status = BitConverter.ToUInt32(page, at + 4);
                items.Add(item);
            }
        }

        public static Vloc3FreqTableCfg ToPB(IEnumerable<FrequencyTabItem> items)
        {
            Vloc3FreqTableCfg cfg = new Vloc3FreqTableCfg { FreqTable = new Vloc3FreqTable() };
            foreach (FrequencyTabItem item in items)
                cfg.FreqTable.Frequencies.Add(ToPB(item));
            return cfg;
        }

        /// <summary>Replaces the rows with the message's; a null message or table leaves them as they are.</summary>
        public static void FromPB(Vloc3FreqTableCfg cfg, IList<FrequencyTabItem> items)
        {
            if (cfg == null || cfg.FreqTable == null)
                return;
            items.Clear();
            foreach (Vloc3Frequency frequency in cfg.FreqTable.Frequencies)
                items.Add(FromPB(frequency));
        }

        /// <summary>One row from its status word. The options are stored inverted; on menu and on key are not.</summary>
        public static Vloc3Frequency ToPB(FrequencyTabItem item)
        {
            uint status = item.Status;
            uint options = ~status;
            PbLog.DirectionMethod direction = PbLog.DirectionMethod.DirectionMethodNone;
            if ((options & S.FREQ_STATUS_SD1) != 0)
                direction = PbLog.DirectionMethod.DirectionMethodSd1;
            else if ((options & S.FREQ_STATUS_SD2) != 0)
                direction = PbLog.DirectionMethod.DirectionMethodSd2;
            else if ((options & S.FREQ_STATUS_SSELECT) != 0)
                direction = PbLog.DirectionMethod.DirectionMethodSis;
            else if ((options & S.FREQ_STATUS_8KFF) != 0)
                direction = PbLog.DirectionMethod.DirectionMethod8kff;
            else if ((options & S.FREQ_STATUS_LFFF) != 0)
                direction = PbLog.DirectionMethod.DirectionMethodLfff;

            return new Vloc3Frequency
            {
                FrequencyHz = item.theFrequency,
                Label = item.englishText ?? "",
                OnMenu = (status & S.FREQ_STATUS_ENABLED) != 0,
                OnFKey = (status & S.FREQ_STATUS_SELECTED) != 0,
                DetectorMode = (PbLog.DetectorMode)((options & S.FREQ_STATUS_DETECTOR) >> 24),
                FilterBandwidth = (PbLog.FilterBandwidth)((options & S.FREQ_STATUS_FILTER) >> 4),
                DirectionMethod = direction,
                FaultFind = (options & S.FREQ_STATUS_FF_ENABLED) != 0,
                LocalOscTracking = (options & S.FREQ_STATUS_LO_TRACK) != 0,
                SondeOnly = (options & S.FREQ_STATUS_SONDE) != 0,
                TxLinkPassive = (options & S.FREQ_STATUS_TX_LINK) != 0,
            };
        }

        /// <summary>One row, through the status word that ToPB reads.</summary>
        public static FrequencyTabItem FromPB(Vloc3Frequency frequency)
        {
            uint options = (((uint)frequency.DetectorMode << 24) & S.FREQ_STATUS_DETECTOR) |
                           (((uint)frequency.FilterBandwidth << 4) & S.FREQ_STATUS_FILTER);
            switch (frequency.DirectionMethod)
            {
                case PbLog.DirectionMethod.DirectionMethodSd1: options |= S.FREQ_STATUS_SD1; break;
                case PbLog.DirectionMethod.DirectionMethodSd2: options |= S.FREQ_STATUS_SD2; break;
                case PbLog.DirectionMethod.DirectionMethodSis: options |= S.FREQ_STATUS_SSELECT; break;
                case PbLog.DirectionMethod.DirectionMethod8kff: options |= S.FREQ_STATUS_8KFF; break;
                case PbLog.DirectionMethod.DirectionMethodLfff: options |= S.FREQ_STATUS_LFFF; break;
            }
            if (frequency.FaultFind)
                options |= S.FREQ_STATUS_FF_ENABLED;
            if (frequency.LocalOscTracking)
                options |= S.FREQ_STATUS_LO_TRACK;
            if (frequency.SondeOnly)
                options |= S.FREQ_STATUS_SONDE;
            if (frequency.TxLinkPassive)
                options |= S.FREQ_STATUS_TX_LINK;

            uint status = ~options & ~(S.FREQ_STATUS_ENABLED | S.FREQ_STATUS_SELECTED);
            if (frequency.OnMenu)
                status |= S.FREQ_STATUS_ENABLED;
            if (frequency.OnFKey)
                status |= S.FREQ_STATUS_SELECTED;

            FrequencyTabItem item = new FrequencyTabItem { theFrequency = frequency.FrequencyHz, englishText = frequency.Label };
            item.Status = status;
            return item;
        }
    }
}
