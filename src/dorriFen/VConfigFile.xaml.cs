/*
 * Holds the bindable data behind a configuration editor: a feature entry whose option list shows a
 * localized default in place of its first value, and a frequency entry that packs its settings
 * into one 32-bit status word. Both classes raise PropertyChanged through a NotifyPropertyChanged
 * method that also sets AppManager.FileDirty, but only while some handler is attached. In
 * FrequencyTabItem the booleans, bandwidth and mode strings are the real state. Status builds the
 * word from them on read, and on write spreads a word back into them through the same setters the
 * UI uses, so their cross-clearing rules shape the result.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    public class FeaturesItemString : INotifyPropertyChanged
    {
        /// <summary>
        /// Must hold at least one element, because ValueName and the ValueArray getter both read
        /// index 0.
        /// </summary>
        private string[] _valueArray;
        private string theProp;
        private bool theOption;
        public uint index { get; set; }

        public string ValueName
        {
            get => this._valueArray[0];
        }

        public string[] ValueArray
        {
            get
            {
                // Works on a copy so that swapping in the localized default at index 0 never
                // changes the stored array; the setter below keeps the caller's array reference
                // itself, so the caller's later edits to it still show through.
                string[] objArray = new string[this._valueArray.Length];
                System.Array.Copy(this._valueArray, objArray, this._valueArray.Length);
                objArray[0] = dorriFen.Properties.Resources.Default;
                return objArray;
            }
            set => this._valueArray = value;
        }

        public string MyProp
        {
            get => theProp;
            set
            {
                theProp = value;
                NotifyPropertyChanged("MyProp");
            }
        }

        public bool OptionChecked
        {
            get => theOption;
            set
            {
                theOption = value;
                NotifyPropertyChanged("OptionChecked");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propName)
        {
            if (this.PropertyChanged == null)
                return;
            // The flag is set only after the early return, so changes made while no handler is
            // attached, such as before the item is bound, do not mark the file dirty.
            AppManager.FileDirty = true;
            this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }

    public class FrequencyTabItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Layout of the status word: bit 0 selected, bits 1 to 3 and 8 to 14 single flags, FILTER
        /// 240 (0xF0) is bits 4 to 7 holding a bandwidth index, DETECTOR 0x7F000000 is bits 24 to
        /// 30 holding a mode index, and ENABLED is bit 31.
        /// </summary>
        public const uint FREQ_STATUS_SELECTED = 1;
        public const uint FREQ_STATUS_SD1 = 2;
        public const uint FREQ_STATUS_SD2 = 4;
        public const uint FREQ_STATUS_LO_TRACK = 8;
        public const uint FREQ_STATUS_FILTER = 240;
        public const uint FREQ_STATUS_SSELECT = 256;
        public const uint FREQ_STATUS_8KFF = 512;
        public const uint FREQ_STATUS_FF_ENABLED = 1024;
        public const uint FREQ_STATUS_LFFF = 2048;
        public const uint FREQ_STATUS_SONDE = 4096;
        public const uint FREQ_STATUS_TX_LINK = 8192;
        public const uint FREQ_STATUS_DATASONDE = 16384;
        public const uint FREQ_STATUS_DETECTOR = 2130706432;
        public const uint FREQ_STATUS_ENABLED = 2147483648;
        private string _engText;
        private bool _userOnMenu;
        private bool _userOnKey;
        private bool _onMenu;
        private bool _onKey;
        private bool _sd;
        private bool _sdh;
        private bool _sis;
        private bool _8kff;
        private bool _lfff;
        private bool _ff;
        private bool _datasonde;
        private bool _loTrack;
        private bool _txLinkPassive;
        /// <summary>
        /// A position in this array is the value stored in the detector field; index 0 is the empty
        /// string and is used when the current mode is not found.
        /// </summary>
        private static string[] freqModes = new string[4]
        {
      "",
      Properties.Resources.Power,
      Properties.Resources.Radio,
      Properties.Resources.Active
        };
        /// <summary>
        /// Display order of the bandwidths; index 0 is the empty string, which Status encodes as
        /// filter value 0.
        /// </summary>
        private static string[] bandwidthsUI = new string[5]
        {
      "",
      Properties.Resources.ExtraWide,
      Properties.Resources.Wide,
      Properties.Resources.Medium,
      Properties.Resources.Narrow
        };
        /// <summary>
        /// Same strings as bandwidthsUI but in the order the filter field numbers them, so filter
        /// value 1 means Wide and 4 means ExtraWide.
        /// </summary>
        private static string[] bandwidthsConfigOrder = new string[5]
        {
      "",
      Properties.Resources.Wide,
      Properties.Resources.Medium,
      Properties.Resources.Narrow,
      Properties.Resources.ExtraWide
        };
        private string theFreqMode;
        private string theBandwidth;
        private uint _frequency;
        private bool _sondeOnly;

        public uint theFrequency
        {
            get => this._frequency;
            set
            {
                this._frequency = value;
                this.NotifyPropertyChanged(nameof(theFrequency));
            }
        }

        public string englishText
        {
            get => this._engText;
            set
            {
                this._engText = value;
                this.NotifyPropertyChanged(nameof(englishText));
            }
        }

        public uint Status
        {
            get
            {
                // Both bits start set so that the inversion below clears them; they are then set
                // again only from onMenu and onKey.
                uint freqStatus = FREQ_STATUS_ENABLED + FREQ_STATUS_SELECTED;
                if (this.sd)
                    freqStatus += FREQ_STATUS_SD1;
                if (this.sdh)
                    freqStatus += FREQ_STATUS_SD2;
                if (this.sis)
                    freqStatus += FREQ_STATUS_SSELECT;
                if (this.ff8k)
                    freqStatus += FREQ_STATUS_8KFF;
                if (this.ff)
                    freqStatus += FREQ_STATUS_FF_ENABLED;
                if (this.lfff)
                    freqStatus += FREQ_STATUS_LFFF;
                if (this.datasonde)
                    freqStatus += FREQ_STATUS_DATASONDE;
                if (this.sondeOnly)
                    freqStatus += FREQ_STATUS_SONDE;
                if (this.loTrack)
                    freqStatus += FREQ_STATUS_LO_TRACK;
                if (this.txLinkPassive)
                    freqStatus += FREQ_STATUS_TX_LINK;
                // Bandwidth is found by its string in display order, then renumbered in config
                // order, and anything unknown becomes 0. Example: Wide is display index 2, config
                // index 1, which shifted left by 4 gives 0x10.
                int uiIndex = Array.IndexOf<string>(bandwidthsUI, this.myBandwidth);
                int configIndex = uiIndex >= 0 ? Array.IndexOf<string>(bandwidthsConfigOrder, this.myBandwidth) : 0;
                int filterBits = configIndex << 4;
                int filterField = filterBits & (int)FREQ_STATUS_FILTER;
                uint statusWithFilter = freqStatus + (uint)filterField;
                int modeIndex = Array.IndexOf<string>(freqModes, this.myFreqMode);
                if (modeIndex < 0)
                    modeIndex = 0;
                int detectorBits = modeIndex << 24;
                int detectorField = detectorBits & (int)FREQ_STATUS_DETECTOR;
                uint status = statusWithFilter + (uint)detectorField;
                // Every field except bits 31 and 0 is stored inverted, so a true flag is a 0 bit.
                // Example: all flags false, Wide, Radio, onMenu true and onKey false give
                // 0x82000011, inverted 0x7DFFFFEE, then with bit 31 0xFDFFFFEE.
                uint storedStatus = ~status;
                if (this.onMenu)
                    storedStatus |= FREQ_STATUS_ENABLED;
                if (this.onKey)
                    storedStatus |= FREQ_STATUS_SELECTED;
                return storedStatus;
            }
            set
            {
                uint freqStatus = value;
                // The chained assignment runs the userOnMenu setter first, which also sets
                // userOnKey and onKey to the menu bit, and then the onMenu setter. The next line's
                // onKey setter copies bit 0 into userOnKey only when the menu bit is set, so with
                // the menu bit clear userOnKey stays false.
                this.onMenu = this.userOnMenu = (freqStatus & FREQ_STATUS_ENABLED) != 0U;
                this.onKey = (freqStatus & FREQ_STATUS_SELECTED) != 0U;
                // Undoes the inversion applied by the getter, so a 0 bit in the stored word reads
                // back as a true flag.
                uint invertedStatus = ~freqStatus;
                // Each assignment goes through a setter that can clear other flags, so the order
                // here decides conflicts: if the word marks both sd and sdh, sdh ends true and sd
                // false, and datasonde, assigned last among the exclusive group, clears all of
                // them.
                this.sd = (invertedStatus & FREQ_STATUS_SD1) != 0;
                this.sdh = (invertedStatus & FREQ_STATUS_SD2) != 0;
                this.sis = (invertedStatus & FREQ_STATUS_SSELECT) != 0;
                this.ff8k = (invertedStatus & FREQ_STATUS_8KFF) != 0;
                this.ff = (invertedStatus & FREQ_STATUS_FF_ENABLED) != 0;
                this.lfff = (invertedStatus & FREQ_STATUS_LFFF) != 0;
                this.datasonde = (invertedStatus & FREQ_STATUS_DATASONDE) != 0;
                this.sondeOnly = (invertedStatus & FREQ_STATUS_SONDE) != 0;
                this.loTrack = (invertedStatus & FREQ_STATUS_LO_TRACK) != 0;
                this.txLinkPassive = (invertedStatus & FREQ_STATUS_TX_LINK) != 0;
                // Filter values 5 to 15 fall back to 0, the empty bandwidth. The value is then
                // mapped from config order back to the display string, for example 1 gives Wide.
                int bandwidthIndex = ((int)invertedStatus & (int)FREQ_STATUS_FILTER) >> 4;
                if ((uint)bandwidthIndex >= (uint)bandwidthsConfigOrder.Length)
                    bandwidthIndex = 0;
                int uiIndex = Array.IndexOf<string>(bandwidthsUI, bandwidthsConfigOrder[bandwidthIndex]);
                this.myBandwidth = bandwidthsUI[uiIndex];
                // Masking with 0x7F000000 leaves a non-negative index from 0 to 127. Any value of
                // 4 or more falls back to mode 0.
                int detectorIndex = ((int)invertedStatus & (int)FREQ_STATUS_DETECTOR) >> 24;
                if (detectorIndex >= this.FreqModes.Length)
                    detectorIndex = 0;
                this.myFreqMode = this.FreqModes[detectorIndex];
            }
        }

        /// <summary>
        /// Turning the menu choice on or off sets userOnKey and onKey to the same value and
        /// notifies for all three. onMenu itself is left unchanged.
        /// </summary>
        public bool userOnMenu
        {
            get => this._userOnMenu;
            set
            {
                this._userOnMenu = value;
                this.NotifyPropertyChanged(nameof(userOnMenu));
                this._userOnKey = value;
                this.NotifyPropertyChanged(nameof(userOnKey));
                this._onKey = value;
                this.NotifyPropertyChanged(nameof(onKey));
            }
        }

        /// <summary>
        /// Ignored while userOnMenu is false. Otherwise it also drives onKey.
        /// </summary>
        public bool userOnKey
        {
            get => this._userOnKey;
            set
            {
                if (!this._userOnMenu)
                    return;
                this._userOnKey = value;
                this.NotifyPropertyChanged(nameof(userOnKey));
                this._onKey = value;
                this.NotifyPropertyChanged(nameof(onKey));
            }
        }

        /// <summary>
        /// Copies the value into _userOnMenu and copies the current _onKey into _userOnKey without
        /// raising PropertyChanged for either.
        /// </summary>
        public bool onMenu
        {
            get => this._onMenu;
            set
            {
                this._onMenu = value;
                this.NotifyPropertyChanged(nameof(onMenu));
                this._userOnMenu = value;
                this._userOnKey = this._onKey;
            }
        }

        /// <summary>
        /// The value is mirrored into _userOnKey only while _userOnMenu is true, again without a
        /// notification for userOnKey.
        /// </summary>
        public bool onKey
        {
            get => this._onKey;
            set
            {
                this._onKey = value;
                this.NotifyPropertyChanged(nameof(onKey));
                if (!this._userOnMenu)
                    return;
                this._userOnKey = value;
            }
        }

        /// <summary>
        /// sd, sdh, sis, ff8k, lfff and datasonde exclude each other: setting one true clears the
        /// rest through their own setters, each of which notifies. Setting a flag false clears
        /// nothing.
        /// </summary>
        public bool sd
        {
            get => this._sd;
            set
            {
                this._sd = value;
                if (value)
                {
                    this.sdh = false;
                    this.sis = false;
                    this.ff8k = false;
                    this.lfff = false;
                    this.datasonde = false;
                }
                this.NotifyPropertyChanged(nameof(sd));
            }
        }

        public bool sdh
        {
            get => this._sdh;
            set
            {
                this._sdh = value;
                if (value)
                {
                    this.sd = false;
                    this.sis = false;
                    this.ff8k = false;
                    this.lfff = false;
                    this.datasonde = false;
                }
                this.NotifyPropertyChanged(nameof(sdh));
            }
        }

        private bool _sisEnabled = true;

        /// <summary>
        /// Starts true. Setting it false also forces sis to false. Setting it true leaves sis as it
        /// is.
        /// </summary>
        public bool sisEnabled
        {
            get => this._sisEnabled;

            set
            {
                this._sisEnabled = value;
                this.NotifyPropertyChanged("sisEnabled");
                if (value)
                {
                    return;
                }
                this.sis = false;
            }
        }

        public bool sis
        {
            get => this._sis;
            set
            {
                this._sis = value;
                if (value)
                {
                    this.sdh = false;
                    this.sd = false;
                    this.ff8k = false;
                    this.lfff = false;
                    this.datasonde = false;
                }
                this.NotifyPropertyChanged(nameof(sis));
            }
        }

        public bool ff8k
        {
            get => this._8kff;
            set
            {
                this._8kff = value;
                if (value)
                {
                    this.sdh = false;
                    this.sis = false;
                    this.sd = false;
                    this.lfff = false;
                    this.datasonde = false;
                }
                this.NotifyPropertyChanged(nameof(ff8k));
            }
        }

        public bool lfff
        {
            get => this._lfff;
            set
            {
                this._lfff = value;
                if (value)
                {
                    this.sdh = false;
                    this.sis = false;
                    this.sd = false;
                    this.ff8k = false;
                    this.ff = false;
                    this.datasonde = false;
                }
                this.NotifyPropertyChanged(nameof(lfff));
            }
        }

        /// <summary>
        /// ff excludes only lfff and datasonde, so it can be true together with sd, sdh, sis or
        /// ff8k. lfff and datasonde clear ff when set true.
        /// </summary>
        public bool ff
        {
            get => this._ff;
            set
            {
                this._ff = value;
                if (value)
                {
                    this.lfff = false;
                    this.datasonde = false;
                }
                this.NotifyPropertyChanged(nameof(ff));
            }
        }

        public bool datasonde
        {
            get => this._datasonde;
            set
            {
                this._datasonde = value;
                if (value)
                {
                    this.sdh = false;
                    this.sis = false;
                    this.sd = false;
                    this.ff8k = false;
                    this.ff = false;
                    this.lfff = false;
                }
                this.NotifyPropertyChanged(nameof(datasonde));
            }
        }

        /// <summary>The frequency is offered for sondes only.</summary>
        public bool sondeOnly
        {
            get => this._sondeOnly;
            set
            {
                // Stored inverted in the SONDE bit like the other flags, and it takes part in no
                // exclusion.
                this._sondeOnly = value;
                this.NotifyPropertyChanged(nameof(sondeOnly));
            }
        }

        public bool loTrack
        {
            get => this._loTrack;
            set
            {
                this._loTrack = value;
                this.NotifyPropertyChanged(nameof(loTrack));
            }
        }

        public bool txLinkPassive
        {
            get => this._txLinkPassive;
            set
            {
                this._txLinkPassive = value;
                this.NotifyPropertyChanged(nameof(txLinkPassive));
            }
        }

        /// <summary>
        /// Status looks this string up by exact match in FreqModes; a value that is not in the list
        /// is encoded as mode 0.
        /// </summary>
        public string myFreqMode
        {
            get => theFreqMode;
            set
            {
                theFreqMode = value;
                NotifyPropertyChanged("myFreqMode");
            }
        }

        /// <summary>
        /// Status looks this string up by exact match in the bandwidth lists; a value that is not
        /// in them is encoded as filter 0.
        /// </summary>
        public string myBandwidth
        {
            get => theBandwidth;
            set
            {
                theBandwidth = value;
                NotifyPropertyChanged("myBandwidth");
            }
        }

        public void NotifyPropertyChanged(string propName)
        {
            if (this.PropertyChanged == null)
                return;
            AppManager.FileDirty = true;
            this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Returns the shared static array itself, so a caller that changes its contents changes it
        /// for every instance and for the decoding in Status.
        /// </summary>
        public string[] FreqModes
        {
            get => freqModes;
        }

        public string[] BandWidths
        {
            get => bandwidthsUI;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
