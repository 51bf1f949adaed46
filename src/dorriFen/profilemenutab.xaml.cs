/*
 * Edits the locator's menu profile: which entries of each menu appear, which option each menu
 * starts on, and, for four select menus, which options are enabled by default. It converts those
 * choices to and from the bytes in dataArray. A static table of menu rows and a per-variant list
 * of menus decide what the grid shows. resetMenu copies the chosen list into valueOptions, and
 * every other method walks locatorMenu and valueOptions together by position. UnpackData reads
 * either a protobuf payload (through FromPB and setUIvalues) or an older fixed-offset layout
 * (through CopyDataIn), and PackData writes either format (through ToPB and getUIvalues, or
 * through CopyDataOut). secureMenu locks rows and options above the current access level, and the
 * load paths leave locked entries as they are.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using dorriFen.protobuf;
using MyLocator3.instrument_setup.submenus;
using ProtoBuf.gen;

namespace dorriFen
{
    public partial class ProfileMenuTab : CfgTabBase
    {
        /// <summary>
        /// 32767 has its low 15 bits set. Nearly every table entry passes it as the last MenuItem
        /// argument; the exceptions are the Unknown survey entry, which passes 0, and one
        /// Perspective entry, which passes a narrower number.
        /// </summary>
        private const int allVariants = 32767;

        /// <summary>
        /// One row per menu, looked up as menuItems[(int)profileItem], so a row's position must
        /// equal the numeric value of the ProfileItem that names it. Element 0 of each row is the
        /// menu's title entry and the rest are its options. The trailing "N byte" notes give the
        /// zero-based value stored for an option, which is one less than its fourth constructor
        /// argument. menuData and its sibling arrays are sized by this table's length. DataOffset
        /// moves every menu after Language one word along, so the final spacer row supplies the
        /// extra slot the last real menu needs.
        /// </summary>
        private static MenuItem[][] menuItems =
        {
            // SpeakerVolume
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.Speaker, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.Off, 0, 0, 1, allVariants),        // 0 byte
                new MenuItem(Properties.Resources.Low, 0, 0, 2, allVariants),        // 1 byte
                new MenuItem(Properties.Resources.Med, 0, 0, 3, allVariants),        // 2 byte
                new MenuItem(Properties.Resources.High, 0, 0, 4, allVariants),       // 3 byte
            },
            //  BackLight
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.Backlight, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.Low, 0, 0, 1, allVariants),		 //	0 byte
                new MenuItem(Properties.Resources.Medium, 0, 0, 2, allVariants),	 //	1 byte
                new MenuItem(Properties.Resources.High, 0, 0, 3, allVariants),	     //	2 byte
                new MenuItem(Properties.Resources.Auto, 0, 0, 4, allVariants),	     // 3 byte
            },
            //  Units
            new MenuItem[]
            {
              new MenuItem(Properties.Resources.ImperialMetric, 0, 0, 0, allVariants),
              new MenuItem(Properties.Resources.Metres, 0, 0, 1, allVariants),      // 0 byte
              new MenuItem(Properties.Resources.Feet, 0, 0, 2, allVariants),        // 1 byte
              new MenuItem(Properties.Resources.Inches, 0, 0, 3, allVariants),      // 2 byte
            },
            //  ContinuousInfo
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.ContinuousInfo, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.Off, 0, 0, 1, allVariants),              //   0 byte
                new MenuItem(Properties.Resources.Depth, 0, 0, 2, allVariants),            //   1 byte
                new MenuItem(Properties.Resources.Current, 0, 9, 3, allVariants),          //   2 byte
                new MenuItem(Properties.Resources.DepthAndCurrent, 0, 9, 4, allVariants),  //   3 byte
            },
            //  SoundsMenu
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.SoundsMenu, 0, 0, 0, allVariants),
            },
            //  PowerSound
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.PowerSound, 0, 9, 0, allVariants),
                new MenuItem(Properties.Resources.Real, 0, 0, 1, allVariants), //   0 byte
                new MenuItem(Properties.Resources.FM, 0, 9, 2, allVariants),   //   1 byte
            },
            //  RadioSound
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.RadioSound, 0, 9, 0, allVariants),
                new MenuItem(Properties.Resources.Real, 0, 0, 1, allVariants), //   0 byte
                new MenuItem(Properties.Resources.FM, 0, 9, 2, allVariants),   //   1 byte
            },
            //  ActiveSound
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.ActiveSound, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.AM, 0, 0, 1, allVariants), //  0 byte
                new MenuItem(Properties.Resources.FM, 0, 0, 2, allVariants), //  1 byte
            },
            // DM Simultaneous Menu
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.DMSimultaneousInfo, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.Disabled, 0, 0, 1, allVariants), //  0 byte
                new MenuItem(Properties.Resources.Enabled, 0, 0, 2, allVariants),  //  1 byte
            },
            //  Perspective
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.LocatePerspective, 0, 9, 0, allVariants),
                new MenuItem(Properties.Resources.Classic, 0, 0, 1, allVariants),
                new MenuItem("vLoc3-Pro " + Properties.Resources.Classic, 3, 9, 6, 26656),
                new MenuItem(Properties.Resources.Vectors, 0, 9, 2, allVariants),
                new MenuItem(Properties.Resources.TransGraph, 0, 9, 3, allVariants),
                new MenuItem(Properties.Resources.PlanView, 0, 9, 4, allVariants),
                new MenuItem(Properties.Resources.Sonde, 0, 0, 5, allVariants),
            },
            //  Classic Locate Mode
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.ClassicLocate, 0, 9, 0, allVariants),
                new MenuItem(Properties.Resources.Peak, 0, 0, 1, allVariants),
                new MenuItem(Properties.Resources.PeakArrows, 0, 9, 7, allVariants),
                new MenuItem(Properties.Resources.Null, 0, 9, 2, allVariants),
                new MenuItem(Properties.Resources.Broad, 0, 9, 3, allVariants),
                new MenuItem(Properties.Resources.BroadArrows, 0, 9, 8, allVariants),
                new MenuItem(Properties.Resources.DeltaNull, 0, 9, 4, allVariants),
                new MenuItem(Properties.Resources.OmniPeak, 0, 9, 5, allVariants),
                new MenuItem(Properties.Resources.OmniBroad, 0, 9, 6, allVariants),
            },
            //  Signal Strength Units
            new MenuItem[]
            {
                new MenuItem(Locator.VariantNames[5] + " " + Properties.Resources.ClassicMagnitude, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.Percent, 0, 0, 1, allVariants),      // 0 byte
                new MenuItem(Properties.Resources.dBpT, 0, 0, 2, allVariants),         // 1 byte
            },
            //  PowerDown
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.AutoPowerOff, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.FiveMins, 0, 0, 1, allVariants),      // 0 byte
                new MenuItem(Properties.Resources.TenMins, 0, 0, 2, allVariants),       // 1 byte
                new MenuItem(Properties.Resources.Never, 0, 0, 3, allVariants),         // 2 byte
            },
            //  SOLLEVO Screen Style
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.SOLLEVOScreenStyle, 0, 0, 0, allVariants),
                new MenuItem("vLoc3-Pro", 0, 0, 1, allVariants),        // 0 byte
                new MenuItem("vLoc3-5000/6000", 0, 0, 2, allVariants),  // 1 byte
            },
            // DM Multichip Frequency
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.DMFrequencies, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.ThreeAndSixHz, 0, 0, 1, allVariants),  // 0 byte
                new MenuItem(Properties.Resources.FourAndEightHz, 0, 0, 2, allVariants), // 1 byte
                new MenuItem(Properties.Resources.ThreeHz, 0, 0, 3, allVariants),        // 2 byte
                new MenuItem(Properties.Resources.FourHz, 0, 0, 4, allVariants),         // 3 byte
            },
            //  Language
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.LanguageMenu, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.English, 0, 0, 1, allVariants),      // 0 byte
                new MenuItem(Properties.Resources.German, 0, 0, 2, allVariants),       // 1 byte
                new MenuItem(Properties.Resources.Dutch, 0, 0, 3, allVariants),        // 2 byte
                new MenuItem(Properties.Resources.French, 0, 0, 4, allVariants),       // 3 byte
                new MenuItem(Properties.Resources.Polish, 0, 0, 5, allVariants),       // 4 byte
                new MenuItem(Properties.Resources.Italian, 0, 0, 6, allVariants),      // 5 byte
                new MenuItem(Properties.Resources.Spanish, 0, 0, 7, allVariants),      // 6 byte
                new MenuItem(Properties.Resources.Swedish, 0, 0, 8, allVariants),      // 7 byte
                new MenuItem(Properties.Resources.Lithuanian, 0, 0, 9, allVariants),   // 8 byte
                new MenuItem(Properties.Resources.Russian, 0, 0, 10, allVariants),     // 9 byte
                new MenuItem(Properties.Resources.Romanian, 0, 0, 11, allVariants),    // 10 byte
                new MenuItem(Properties.Resources.Slovenian, 0, 0, 12, allVariants),   // 11 byte
                new MenuItem(Properties.Resources.Serbian, 0, 0, 13, allVariants),     // 12 byte
                new MenuItem(Properties.Resources.Croatian, 0, 0, 14, allVariants),    // 13 byte
                new MenuItem(Properties.Resources.Czech, 0, 0, 15, allVariants),       // 14 byte
                new MenuItem(Properties.Resources.Hungarian, 0, 0, 16, allVariants),   // 15 byte
                new MenuItem(Properties.Resources.Chinese, 0, 0, 17, allVariants),     // 16 byte
                new MenuItem(Properties.Resources.Japanese, 0, 0, 18, allVariants),    // 17 byte
                new MenuItem(Properties.Resources.Norwegian, 0, 0, 19, allVariants),   // 18 byte
                new MenuItem(Properties.Resources.Finnish, 0, 0, 20, allVariants),     // 19 byte
                new MenuItem(Properties.Resources.Turkish, 0, 0, 21, allVariants),     // 20 byte
                new MenuItem(Properties.Resources.Korean, 0, 0, 22, allVariants),      // 21 byte
                new MenuItem(Properties.Resources.Danish, 0, 0, 23, allVariants),      // 22 byte
                new MenuItem(Properties.Resources.Greek, 0, 0, 24, allVariants),       // 23 byte
                new MenuItem(Properties.Resources.Portuguese, 0, 0, 25, allVariants),  // 24 byte
                new MenuItem(Properties.Resources.Latvian, 0, 0, 26, allVariants),     // 25 byte
                new MenuItem(Properties.Resources.Bulgarian, 0, 0, 27, allVariants),   // 26 byte
                new MenuItem(Properties.Resources.Arabic, 0, 0, 28, allVariants),      // 27 byte
                new MenuItem(Properties.Resources.Hebrew, 0, 0, 29, allVariants),      // 28 byte
                new MenuItem(Properties.Resources.Ukrainian, 0, 0, 30, allVariants),   // 29 byte
                new MenuItem(Properties.Resources.Icelandic, 0, 0, 31, allVariants),   // 30 byte
            },
            //  Survey Type
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.SurveyType, 0, 0, 0, allVariants),
                new MenuItem("Unknown", 0, 0, 1, 0),                                          // 0 byte
                new MenuItem(Properties.Resources.Electric, 0, 0, 2, allVariants),            // 1 byte
                new MenuItem(Properties.Resources.Gas, 0, 0, 3, allVariants),                 // 2 byte
                new MenuItem(Properties.Resources.Communications, 0, 0, 4, allVariants),      // 3 byte
                new MenuItem(Properties.Resources.PotableWater, 0, 0, 5, allVariants),        // 4 byte
                new MenuItem(Properties.Resources.ReclaimedWater, 0, 0, 6, allVariants),      // 5 byte
                new MenuItem(Properties.Resources.Sewer, 0, 0, 7, allVariants),               // 6 byte
                new MenuItem(Properties.Resources.TemporarySurvey, 0, 0, 8, allVariants),     // 7 byte
                new MenuItem(Properties.Resources.ProposedExcavation, 0, 0, 9, allVariants),  // 8 byte
                new MenuItem(Properties.Resources.Oil, 0, 0, 10, allVariants),                // 9 byte
            },
            // Frequency Menu
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.FrequencyMenu, 0, 0, 0, allVariants),
            },
            // MLDiagnostics
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.MLDiagnostics, 3, 3, 0, allVariants),
            },
            // Marker Locate
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.MarkerLocate, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.PowerMarker, 0, 0, 1, allVariants),  // 0 byte
                new MenuItem(Properties.Resources.Water, 0, 0, 2, allVariants),        // 1 byte
                new MenuItem(Properties.Resources.Sanitary, 0, 0, 3, allVariants),     // 2 byte
                new MenuItem(Properties.Resources.Telephone, 0, 0, 4, allVariants),    // 3 byte
                new MenuItem(Properties.Resources.Gas, 0, 0, 5, allVariants),          // 4 byte
                new MenuItem(Properties.Resources.CATV, 0, 0, 6, allVariants),         // 5 byte
                new MenuItem(Properties.Resources.NonPotable, 0, 0, 7, allVariants),   // 6 byte
                new MenuItem(Properties.Resources.PowerEurope, 0, 0, 8, allVariants),  // 7 byte
            },
            //  Tall Adapter
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.Adapter, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.NotAttached, 0, 0, 1, allVariants),        // 0 byte
                new MenuItem(Properties.Resources.Tall, 0, 0, 2, allVariants),               // 1 byte
                new MenuItem(Properties.Resources.SurveyAdapter, 0, 0, 3, allVariants),      // 2 byte
                new MenuItem(Properties.Resources.SurveyAdapterLong, 0, 0, 4, allVariants),  // 3 byte
            },
            // DM Current Warning
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.DMCurrentWarning, 0, 0, 0, allVariants),
                new MenuItem("10 %", 0, 0, 1, allVariants),  // 0 byte
                new MenuItem("20 %", 0, 0, 2, allVariants),  // 1 byte
                new MenuItem("30 %", 0, 0, 3, allVariants),  // 2 byte
                new MenuItem("40 %", 0, 0, 4, allVariants),  // 3 byte
                new MenuItem("50 %", 0, 0, 5, allVariants),  // 4 byte
                new MenuItem("75 %", 0, 0, 6, allVariants),  // 5 byte
                new MenuItem("100 %", 0, 0, 7, allVariants), // 6 byte
                new MenuItem(Properties.Resources.Disabled, 0, 0, 8, allVariants), // 7 byte
            },
            // Pipe Diameter
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.PipeDiameter, 0, 0, 0, allVariants)
            },
            //  GPSSource
            new MenuItem[]
            {
              new MenuItem(Properties.Resources.GPSSource, 0, 9, 0, allVariants),
              new MenuItem(Properties.Resources.Internal, 3, 9, 1, allVariants),     // 0 byte
              new MenuItem(Properties.Resources.Bluetooth, 0, 0, 2, allVariants),    // 1 byte
            },
            // Warnings
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.Warnings, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.OverheadCable, 0, 0, 1, allVariants), //  0 byte
                new MenuItem(Properties.Resources.Swing, 0, 0, 2, allVariants),         //  1 byte
                new MenuItem(Properties.Resources.ShallowDepth, 0, 0, 3, allVariants),  //  2 byte
                new MenuItem(Properties.Resources.Overload, 0, 0, 4, allVariants)       //  3 byte
            },
            // DM Current
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.DMCurrent, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.Static, 0, 0, 1, allVariants), //  0 byte
                new MenuItem(Properties.Resources.Live, 0, 0, 2, allVariants),   //  1 byte
            },
            //  SatelliteInfo
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.SatelliteInfo, 0, 0, 0, allVariants),
            },
            //  Bluetooth Pairing
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.BluetoothPairing, 0, 0, 0, allVariants),
            },
            //  TX Link
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.TxLink, 0, 0, 0, allVariants),
            },
            //  TX Control
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.TxControl, 0, 0, 0, allVariants),
            },
            //  Diagnostics
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.Diagnostics, 3, 3, 0, allVariants),
            },
            //  PitchAndRoll
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.PitchAndRoll, 3, 3, 0, allVariants),
            },
            //  DiscreteFourierTransform
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.DiscreteFourierTransform, 0, 0, 0, allVariants),
            },
            //  TiltLog
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.TiltLog, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.RtkOnly, 0, 0, 1, allVariants),      // 0 byte
                new MenuItem(Properties.Resources.RtkAndFloat, 0, 0, 2, allVariants),  // 1 byte
                new MenuItem(Properties.Resources.Always, 0, 0, 3, allVariants),       // 2 byte
                new MenuItem(Properties.Resources.Never, 0, 0, 4, allVariants),        // 3 byte
            },
            //  Log Feature Menu
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.LogFeature, 0, 0, 0, allVariants)
            },
            //  Auto Log Feature Menu
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.AutoLogFeatures, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.Disabled, 0, 0, 1, allVariants), //  0 byte
                new MenuItem(Properties.Resources.Enabled, 0, 0, 2, allVariants),  //  1 byte
            },
            //  WalkBack
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.WalkBack, 0, 0, 0, allVariants),
            },
            //  Coordinate Format
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.CoordinateFormat, 0, 0, 0, allVariants),
                new MenuItem(Properties.Resources.Degrees+","+Properties.Resources.Minutes+","+Properties.Resources.Seconds, 0, 0, 1, allVariants),		     // 0 byte
                new MenuItem(Properties.Resources.Degrees+","+Properties.Resources.Minutes, 0, 0, 2, allVariants),	 //	1 byte
                new MenuItem(Properties.Resources.DecimalDegrees, 0, 0, 3, allVariants),	 //	2 byte
            },
            //  Cloud Data
            new MenuItem[]
            {
              new MenuItem(Properties.Resources.CloudData, 0, 0, 0, allVariants),
              new MenuItem(Properties.Resources.Disabled, 0, 0, 1, allVariants),      // 0 byte
              new MenuItem(Properties.Resources.Enabled, 0, 0, 2, allVariants),       // 1 byte
            },
            //  GpsDeviation
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.GpsDeviation, 0, 0, 0, allVariants)
            },
            //  SurveyView
            new MenuItem[]
            {
                new MenuItem(Properties.Resources.SurveyView, 0, 0, 0, allVariants),
            },
            // PositionAccuracyUnits
            new MenuItem[]
            {
              new MenuItem(Properties.Resources.PositionAccuracyUnits, 0, 0, 0, allVariants),
              new MenuItem("2DRMS", 0, 0, 1, allVariants),      // 0 byte
              new MenuItem("DRMS", 0, 0, 2, allVariants),       // 1 byte
            },
            //  Spacer
            new MenuItem[]
            {
                new MenuItem("SpacerDoNotRemove", 0, 0, 0, allVariants),
            },
        };

        // Menu Items
        ProfileItem[] locatorMenu;
        // list of ProfileItems in UI
        private static ProfileItem[][] _locatorMenu =
        {
            //        0                    1                   2                , 3             4           5                  6                 7               8
            new ProfileItem[] {ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.DmSimultaneousInfo,
            // 9                          10                        11                       12          13                 14                   15                16
            ProfileItem.LocatePerspective,  ProfileItem.PerspectiveClassic,ProfileItem.SignalStrengthUnits,ProfileItem.PowerDown,ProfileItem.SOLLEVOScreenStyle,ProfileItem.DmFrequencies, ProfileItem.DmCurrentLive,ProfileItem.Language,
            //    17                18                  19                  20             21               22              23                   24             25
            ProfileItem.SurveyType, ProfileItem.TallAdapter, ProfileItem.MarkerLocate, ProfileItem.DmCurrentWarning, ProfileItem.PipeDiameter,ProfileItem.CoordinateFormat, ProfileItem.PositionAccuracyUnits,ProfileItem.CloudData,
            //    26            27             28                29              30                   31              32              33               34
            ProfileItem.GPSSource,ProfileItem.Warnings,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,
            //   35                       36                         37                      38                  39                  40                 41               42                           43
            ProfileItem.PitchAndRoll,ProfileItem.DiscreteFourierTransform,ProfileItem.TiltLog,ProfileItem.AutoLogFeatures,ProfileItem.LogFeature,ProfileItem.WalkBack,ProfileItem.GpsDeviation, ProfileItem.SurveyView},
            // VL3_MAG_DM (Standard)
            #region
            // 0                1                    2               , 3             4           5                6               7                8               9
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            // 10                       11                      12          13                 14                     15             16                   17                18
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits, ProfileItem.GPSSource, ProfileItem.Language,ProfileItem.SurveyType, ProfileItem.TallAdapter, ProfileItem.MarkerLocate,
            //   19              20               21                22               23              24                 25                   26                   27
             ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll},
            // VL3_MAG_DM (PowerLocator)
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            // 10                       11                      12          13                 14                15                16                 17                18
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType, ProfileItem.MarkerLocate,   ProfileItem.FrequencyMenu,     ProfileItem.SatelliteInfo,
            // 20                 21                   22                   23                24               25        26                           27
            ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,  ProfileItem.DiscreteFourierTransform,  ProfileItem.PitchAndRoll},
            // VL3_MAG_DM (MultiChip)
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound,ProfileItem.LocatePerspective, 
            // 10                        11                       12              13                 14               15                   16              17                    18
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType,ProfileItem.DmFrequencies, ProfileItem.DmCurrentLive,    
            //    19               20             21                22               23              24                25                 26               27
            ProfileItem.DmSimultaneousInfo,ProfileItem.DmCurrentWarning,ProfileItem.PipeDiameter,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.DiscreteFourierTransform, ProfileItem.PitchAndRoll},
            // VL3_MAG_DM_QZS (MultiChip)
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective, 
            // 10                        11                       12              13                 14               15                   16              17                    18
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType,ProfileItem.TallAdapter, ProfileItem.MarkerLocate,
            //    19               20             21                22               23              24                25                 26               27
            ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform, ProfileItem.PitchAndRoll},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            ProfileItem.PerspectiveClassic, ProfileItem.SignalStrengthUnits, ProfileItem.SOLLEVOScreenStyle,ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.GPSSource,ProfileItem.Language,
            ProfileItem.SurveyType,ProfileItem.TallAdapter,ProfileItem.MarkerLocate,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,
            ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat, ProfileItem.PositionAccuracyUnits,ProfileItem.TallAdapter,ProfileItem.GPSSource,ProfileItem.Language,
            ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,ProfileItem.Diagnostics,ProfileItem.PitchAndRoll},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.CloudData,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType,ProfileItem.TallAdapter,ProfileItem.MarkerLocate,
            ProfileItem.TiltLog,ProfileItem.AutoLogFeatures,ProfileItem.LogFeature,ProfileItem.WalkBack,ProfileItem.PipeDiameter,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,
            ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll,ProfileItem.GpsDeviation, ProfileItem.SurveyView},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.CloudData,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType,ProfileItem.MarkerLocate,
            ProfileItem.TiltLog,ProfileItem.AutoLogFeatures,ProfileItem.LogFeature,ProfileItem.WalkBack,ProfileItem.PipeDiameter,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,
            ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll,ProfileItem.GpsDeviation, ProfileItem.SurveyView},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.CloudData,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType,
            ProfileItem.TiltLog,ProfileItem.AutoLogFeatures,ProfileItem.LogFeature,ProfileItem.WalkBack,ProfileItem.DmFrequencies,ProfileItem.DmCurrentLive,ProfileItem.DmSimultaneousInfo,ProfileItem.DmCurrentWarning,
            ProfileItem.PipeDiameter,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,
            ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll,ProfileItem.GpsDeviation, ProfileItem.SurveyView},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.CloudData,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType,ProfileItem.TallAdapter,ProfileItem.MarkerLocate,
            ProfileItem.TiltLog,ProfileItem.AutoLogFeatures,ProfileItem.LogFeature,ProfileItem.WalkBack,ProfileItem.PipeDiameter,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,
            ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll,ProfileItem.GpsDeviation, ProfileItem.SurveyView},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound, ProfileItem.LocatePerspective,
            ProfileItem.PerspectiveClassic,  ProfileItem.SignalStrengthUnits, ProfileItem.SOLLEVOScreenStyle,ProfileItem.PowerDown,ProfileItem.CoordinateFormat, ProfileItem.PositionAccuracyUnits,ProfileItem.CloudData,ProfileItem.GPSSource,ProfileItem.Language,
            ProfileItem.SurveyType, ProfileItem.TallAdapter,ProfileItem.MarkerLocate,ProfileItem.TiltLog,ProfileItem.AutoLogFeatures,ProfileItem.LogFeature,ProfileItem.WalkBack,ProfileItem.PipeDiameter,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,
            ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics, ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll,ProfileItem.GpsDeviation, ProfileItem.SurveyView},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound,ProfileItem.LocatePerspective, 
            ProfileItem.PerspectiveClassic,  ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType,ProfileItem.TallAdapter,ProfileItem.MarkerLocate,
            ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound,ProfileItem.LocatePerspective, 
            ProfileItem.PerspectiveClassic,  ProfileItem.SOLLEVOScreenStyle,ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.GPSSource,ProfileItem.Language,ProfileItem.SurveyType,ProfileItem.TallAdapter,ProfileItem.MarkerLocate,
            ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll},
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.Units, ProfileItem.SpeakerVolume, ProfileItem.ContinuousInfo, ProfileItem.Warnings, ProfileItem.SoundsMenu, ProfileItem.PowerSound, ProfileItem.RadioSound, ProfileItem.ActiveSound,ProfileItem.LocatePerspective, 
            ProfileItem.PerspectiveClassic,  ProfileItem.SignalStrengthUnits, ProfileItem.SOLLEVOScreenStyle,ProfileItem.PowerDown,ProfileItem.CoordinateFormat,ProfileItem.PositionAccuracyUnits,ProfileItem.CloudData,ProfileItem.GPSSource,ProfileItem.Language,
            ProfileItem.SurveyType, ProfileItem.TallAdapter,ProfileItem.MarkerLocate,ProfileItem.TiltLog,ProfileItem.AutoLogFeatures,ProfileItem.LogFeature,ProfileItem.WalkBack,ProfileItem.PipeDiameter,ProfileItem.FrequencyMenu,ProfileItem.SatelliteInfo,
            ProfileItem.BluetoothPairing,ProfileItem.txLink,ProfileItem.txControl,ProfileItem.Diagnostics,ProfileItem.MarkerDiagnostics, ProfileItem.DiscreteFourierTransform,ProfileItem.PitchAndRoll,ProfileItem.GpsDeviation,ProfileItem.SurveyView},
            // vLocZero
            new ProfileItem[]{ProfileItem.Backlight, ProfileItem.GPSSource,ProfileItem.Diagnostics,ProfileItem.MarkerLocate, ProfileItem.MarkerDiagnostics,ProfileItem.DiscreteFourierTransform, ProfileItem.PitchAndRoll},
            #endregion
        };

        /// <summary>
        /// CopyDataOut writes this value inverted into byte 1. CopyDataIn reads it back as
        /// presetUsed, and any value above 1 tells UnpackData that the separate select-flag block
        /// at PRESET_MENU_OFFSET is present.
        /// </summary>
        private const byte MENU_VERSION = 3;
        /// <summary>
        /// LocatorChanged reapplies this saved level after rebuilding rows. secureMenu compares it
        /// with each row's and each option's security level.
        /// </summary>
        int dongle;      // current dongle access

        /// <summary>
        /// In the legacy layout, bytes 0 and 1 hold the inverted data-present flag and the inverted
        /// menu version. The per-menu flag words therefore start at byte 2, two little-endian bytes
        /// each, stored bit-inverted. With 43 table rows they fill bytes 2 to 87, so they stay
        /// below PRESET_OFFSET.
        /// </summary>
        private const int DATA_OFFSET = 2;
        /// <summary>
        /// The per-menu preset words start here and are stored as they are, not inverted. A word of
        /// 0xFFFF means the menu has no preset.
        /// </summary>
        private const int PRESET_OFFSET = 128;
        /// <summary>
        /// The per-menu select-flag words start here. CopyDataOut always writes them, but
        /// CopyDataIn reads them only when the stored version is above 1.
        /// </summary>
        private const int PRESET_MENU_OFFSET = 256;

        // Menu Items
        ushort[] menuData = new ushort[menuItems.Length];
        /// <summary>
        /// Default (preset) setting of each menu; the upper byte holds the select flags of the older format.
        /// </summary>
        ushort[] presetData = new ushort[menuItems.Length];
        /// <summary>
        /// For the select menus, each word is a mask of the options enabled by default, one bit per
        /// option cfgBit. PackData fills unused words with 0xFFFF.
        /// </summary>
        ushort[] presetMenuData = new ushort[menuItems.Length];                        // Hot Menu items

        /// <summary>
        /// Grid rows, one per entry of locatorMenu and in the same order. Every method indexes this
        /// collection by position in locatorMenu, so resetMenu must rebuild it whenever locatorMenu
        /// changes.
        /// </summary>
        ObservableCollection<ProfMenuItem> valueOptions = new ObservableCollection<ProfMenuItem>();

        #region ProfileMenu_Load, ButtonsEnable
        /// <summary>
        /// The constructor builds a Pro3 row set first, so the grid has rows before any locator
        /// notification arrives. It then subscribes LocatorChanged, so later variant changes
        /// rebuild the rows and reload them from dataArray.
        /// </summary>
        public ProfileMenuTab()
        {
            InitializeComponent();
            // This call runs before secureMenu has ever been called, so every row and option
            // starts enabled until an access level is applied.
            resetMenu(LocatorVariant.vLocPro3);

            // Each change on the shared configuration instance rebuilds the rows, reapplies the
            // access level and reloads the data, in that order.
            AppManager.configInstance.Changed += LocatorChanged;
            // The grid binds to the same collection instance for the tab's lifetime. resetMenu
            // clears and refills it rather than replacing it, so the binding stays valid.
            dgProfileMenu.ItemsSource = valueOptions;

            // These values tell the base tab which download target and configuration area this
            // tab's bytes belong to.
            DownloadTarget = DOWNLOAD_TARGET.MenuProfile;
            SupervisorLock = 0;
            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-More Details-32.png"));
            imageUnlocked = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-More Details-32G.png"));
            imageLocked1 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-More Details-32A.png"));
            imageLocked2 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-More Details-32R.png"));
            // Both security levels start at 0, and dongle starts at the blank level below. Rows
            // are only locked once secureMenu is called with a real level.
            SecurityLevelEdit = 0;
            SecurityLevelWrite = 0;
            dongle = (int)AccessLevel.Blank;     // start with restricted access
            ConfigArea = ProtocolBufferConfig.ConfigAreaType.Menu;
        }
        #endregion

        #region secureMenu
        /// <summary>
        /// secureMenu  -  secures individual menu items based on the User's access level. 
        /// first based on the nofication given by the dongle then based of the SupervisorLock button
        /// </summary>
        /// <param name="dongleLevel"></param>
        public void secureMenu(int dongleLevel)
        {
            dongle = dongleLevel;                       // save current access level
            // The loop runs over locatorMenu.Length but reads valueOptions, relying on resetMenu
            // having built exactly one row per entry in the same order.
            for (int i = 0; i < locatorMenu.Length; i++)
            {
                int securityLevel;
                // For vLocCam, rows are checked against their separate camera level; every other
                // variant uses the general level.
                if (AppManager.configInstance.Variant == LocatorVariant.vLocCam)
                    securityLevel = valueOptions[i].camSecurityLevel;
                else
                    securityLevel = valueOptions[i].securityLevel;
                // A row is editable only when the saved level reaches the row's level. For
                // example, a level of 2 against a row level of 3 disables the row, and UnpackData
                // and setUIvalues then leave its OnMenu as it was.
                valueOptions[i].Enabled = dongle >= securityLevel;
                for (int j = 0; j < valueOptions[i].subMenuItems.Count; j++)
                {
                    // Each option repeats the camera-or-general choice on its own level, so an
                    // option can be locked while its row is open, or the other way round.
                    if (AppManager.configInstance.Variant == LocatorVariant.vLocCam)
                        securityLevel = valueOptions[i].subMenuItems[j].camSecurityLevel;
                    else
                        securityLevel = valueOptions[i].subMenuItems[j].securityLevel;
                    // Options pass the same level test, but IsTopOfTheRange on the locator
                    // instance unlocks every option whatever its level. The row flag set above has
                    // no such override.
                    valueOptions[i].subMenuItems[j].Enabled = dongle >= securityLevel || AppManager.locatorInstance.IsTopOfTheRange;
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows for a variant. This discards any edits not yet packed, so callers
        /// reload from dataArray afterwards, as LocatorChanged does.
        /// </summary>
        private void resetMenu(LocatorVariant variant)
        {
            // The variant's numeric value indexes _locatorMenu directly, so the rows of
            // _locatorMenu must stay in LocatorVariant order.
            int index = (int)variant;
            if (index == (int)LocatorVariant.Unknown) index = (int)LocatorVariant.vLocPro3;        // default to Pro3
            if (superuserAccessGranted) index = (int)LocatorVariant.Unknown;                       // for full list
            // The row at Unknown's position is the one chosen for superuser access. Every other
            // index selects the list written for that variant.
            locatorMenu = _locatorMenu[index];
            // Clearing rather than replacing the collection keeps the grid binding from the
            // constructor in place.
            valueOptions.Clear();
            for (int i = 0; i < locatorMenu.Length; i++)
            {
                // Each row starts enabled and shares the static option array for its menu. The
                // variant property stores the caller's variant even when the index above was
                // replaced for Unknown or superuser access.
                valueOptions.Add(new ProfMenuItem
                {
                    menuType = locatorMenu[i],
                    Enabled = true,
                    variant = variant,
                    MenuArray = menuItems[(int)locatorMenu[i]]
                });
            }
        }

        /// <summary>
        /// The order of these three calls matters. Rows must exist before secureMenu indexes them,
        /// and secureMenu must set Enabled before UnpackData, which skips locked rows and options.
        /// </summary>
        private void LocatorChanged(object sender, EventArgs e)
        {
            // The sender is expected to be a Locator; its Variant chooses the row list.
            LocatorVariant variant = (sender as Locator).Variant;
            resetMenu(variant);
            secureMenu(dongle);
            // The reload reads dataArray as it currently stands, so the new rows show the stored
            // configuration rather than defaults.
            UnpackData();
        }
        #endregion

        #region HandleExpandCollapseForRow
        /// <summary>
        /// Click handler for a row's expander button. It toggles that row's details area and swaps
        /// the button image between the expand arrow and the forward arrow.
        /// </summary>
        private void HandleExpandCollapseForRow(object sender, RoutedEventArgs e)
        {
            var senderAsButton = (Button)sender;
            // Walks up the visual tree from the button to find the grid row that contains it.
            DataGridRow row = DataGridRow.GetRowContainingElement(senderAsButton);

            if (senderAsButton != null)
            {
                // Only Collapsed counts as closed. Any other state, including Hidden, is treated
                // as open and collapses the row.
                if (row.DetailsVisibility == Visibility.Collapsed)
                {
                    row.DetailsVisibility = Visibility.Visible;
                    // A new image is built on every click, and the expand-arrow icon marks the row
                    // as open.
                    Image image = new Image();
                    image.Source = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Expand Arrow-16.png"));
                    senderAsButton.Content = image;
                }
                else
                {
                    row.DetailsVisibility = Visibility.Collapsed;
                    // The forward-arrow icon marks the row as closed again.
                    Image image = new Image();
                    image.Source = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/Forward-16.png"));
                    senderAsButton.Content = image;
                }
            }
        }
        #endregion

        #region CopyData In/Out
        /// <summary>
        /// CopyDataIn  - copies binary config data to the individual menu items
        /// </summary>
        byte CopyDataIn()
        {
            int i;
            ushort temp16;

            // Byte 1 holds the menu version, stored inverted; for example, a stored 0xFC gives 3.
            // The value is returned so UnpackData can tell where the select flags live.
            byte presetUsed = (byte)~dataArray[1];

            // cook but reverse it again for internal representation
            int offset = DATA_OFFSET;
            // Each flag word is little-endian and inverted, so erased bytes of 0xFF read as 0 and
            // show nothing on the menu. For example, bytes 0xFE, 0xFF give 0xFFFE, which inverts
            // to 0x0001: only the menu's own title is shown.
            for (i = 0; i < menuData.Length; i++)
            {
                temp16 = dataArray[offset++];
                temp16 |= (ushort)(dataArray[offset++] << 8);
                menuData[i] = (ushort)~temp16;
            }
            offset = PRESET_OFFSET;
            // Preset words are kept as stored, so 0xFFFF remains the no-preset marker that
            // UnpackData tests.
            for (i = 0; i < presetData.Length; i++)
            {
                temp16 = dataArray[offset++];
                temp16 |= (ushort)(dataArray[offset++] << 8);
                presetData[i] = temp16;
            }
            // check if we have hot menu preset data stream
            if (presetUsed > 1)
            {
                // Versions below 2 have no such block. presetMenuData then keeps its previous
                // contents, and UnpackData reads the select flags from presetData's upper byte
                // instead.
                offset = PRESET_MENU_OFFSET;
                for (i = 0; i < presetMenuData.Length; i++)
                {
                    temp16 = dataArray[offset++];
                    temp16 |= (ushort)(dataArray[offset++] << 8);
                    presetMenuData[i] = temp16;
                }
            }
            // PackData and UnpackData both use this version to decide how the select flags are
            // read.
            return presetUsed;
        }

        /// <summary>
        /// CopyDataOut  - copies individual menu items to the binary config data
        /// </summary>
        void CopyDataOut()
        {
            int i;
            ushort temp16;
            // flag stays 0 only when every flag word is 0 and every preset and select word is
            // 0xFFFF, which means there is nothing to configure.
            byte flag = 0;
            byte menuVersion;

            int offset = DATA_OFFSET;
            for (i = 0; i < menuData.Length; i++)
            {
                temp16 = menuData[i];
                if (temp16 != 0)
                    flag = 1;                       // data values to send

                // Words are inverted on write to mirror CopyDataIn. A zero word becomes 0xFF,
                // 0xFF, so a menu with nothing shown matches erased bytes.
                dataArray[offset++] = (byte)~temp16;
                dataArray[offset++] = (byte)(~temp16 >> 8);
            }

            offset = PRESET_OFFSET;
            for (i = 0; i < presetData.Length; i++)
            { 
                temp16 = presetData[i];
                // Any preset other than 0xFFFF counts as data, including a 0x00FF written for a
                // menu that shows nothing.
                if (temp16 != 0xFFFF)
                    flag = 1;                       // data values to send

                // Preset and select words go out uninverted, low byte first.
                dataArray[offset++] = (byte)temp16;
                dataArray[offset++] = (byte)(temp16 >> 8);
            }
            offset = PRESET_MENU_OFFSET;
            for (i = 0; i < presetMenuData.Length; i++)
            {
                temp16 = presetMenuData[i];
                // Select words left at 0xFFFF by PackData's initial fill do not count as data.
                if (temp16 != 0xFFFF)
                    flag = 1;                       // data values to send

                dataArray[offset++] = (byte)temp16;
                dataArray[offset++] = (byte)(temp16 >> 8);
            }

            // first byte indicates whether any configuration data is present
            dataArray[0] = (byte)~flag;
            // Byte 1 is written only when data exists; otherwise it keeps its earlier contents,
            // and a byte 0 of 0xFF marks the block as empty.
            if (flag != 0)
            {
                menuVersion = MENU_VERSION;
                // Storing 3 inverted gives 0xFC. CopyDataIn turns it back into 3, which is above
                // 1, so the select-flag block is read on the next load.
                dataArray[1] = (byte)~menuVersion;
            }
        }
        #endregion

        #region ProfileMenu_UnpackData, PackData
        /// <summary>
        ///  Index of the menu in the data words; the Language menu uses two words
        /// </summary>
        int DataOffset(int menuIndex)
        {
            // Menus before Language keep their index as the word index. Language uses its own word
            // and the next one, so a menu whose index is one above Language's reads the word two
            // above Language's index.
            if (menuIndex > (int)ProfileItem.Language)
                return menuIndex + 1;           //  Language needs a second data word
            return menuIndex;
        }

        bool IsSelectMenu(int menuIndex)
        {
            // These four menus also carry a default-enabled flag per option (OnKey). FromPB and
            // ToPB treat the same four as select menus.
            return ((menuIndex == (int)ProfileItem.MarkerLocate) ||
                    (menuIndex == (int)ProfileItem.Warnings) ||
                    (menuIndex == (int)ProfileItem.PerspectiveClassic) ||
                    (menuIndex == (int)ProfileItem.LocatePerspective));
        }

        /// <summary>
        ///  Load values into the DataGrid based on incoming or default values
        /// </summary>
        public override void UnpackData()
        {
            // Holds up to 32 option bits; only Language, with 32 entries, needs the upper 16.
            uint flag;   // 4 bytes menu settings
            uint bit;
            ushort preset, presetMenu;
            int dataOffset;
            bool value;
            // Reads the start of dataArray to decide which of the two formats it holds.
            var configWord = protobuf.ProtobufSerializer.GetConfigWord(dataArray);

            // Only a protobuf header that is marked configured and is nonzero takes the protobuf
            // path; anything else is read as the legacy layout.
            if (protobuf.ProtobufSerializer.IsProtobufConfig(configWord) && protobuf.ProtobufSerializer.IsConfigured(configWord) && configWord != 0)
            {
                var pbcfg = protobuf.ProtobufSerializer.ProtoConfigDeserialize<Vloc3MenuCfg>(dataArray);
                // FromPB fills the rows straight from the message. None of the legacy word arrays
                // are updated on this path.
                FromPB(pbcfg);
                return;
            }

            // Fills menuData and presetData, and presetMenuData too when the stored version is
            // above 1.
            byte presetUsed = CopyDataIn();

            // vmIndex follows the order of locatorMenu, so it names the matching row in
            // valueOptions.
            int vmIndex = 0;
            foreach (ProfileItem ix in locatorMenu)
            {
                string subMenuItem = null;
                int menuIndex = (int)ix;

                // len counts the title entry. Language's 32 entries exceed 16 and pull in a second
                // flag word; no other row is that long.
                var len = menuItems[menuIndex].Length;

                dataOffset = DataOffset(menuIndex);
                // DataOffset turns the table index into the word index, allowing for Language's
                // extra word.
                flag = menuData[dataOffset];
                if (len > 16)
                {
                    flag |= (uint)menuData[dataOffset + 1] << 16;
                }

                preset = presetData[dataOffset];
                // 0xFFFF means the menu has no preset. subMenuItem then stays null, and so does
                // the row's Setting.
                if (preset == 0xFFFF)
                {
                    preset = 0;
                }
                else
                {
                    preset = (ushort)(1+(preset & 0x00FF));           // Select menu items start at bit 1 so compensate for subtraction
                    // For example, a stored low byte of 2 gives preset 3, which selects the option
                    // whose cfgBit is 3. If no option matches, subMenuItem stays null and the row
                    // shows no setting.
                    for (int i = 0; i < valueOptions[vmIndex].subMenuItems.Count; i++)
                    {
                        if (preset == valueOptions[vmIndex].subMenuItems[i].cfgBit)
                        {
                            subMenuItem = valueOptions[vmIndex].subMenuItems[i].subMenuItem;
                            break;
                        }
                    }
                }

                // Bit 0 of the flag word is the menu's own entry. Locked rows keep their current
                // value.
                if (valueOptions[vmIndex].Enabled)
                {
                    // base menu item
                    valueOptions[vmIndex].OnMenu = ((flag & 0x00000001) != 0);
                }

                for (int i = 0; i < valueOptions[vmIndex].subMenuItems.Count; i++)
                {
                    // Each option tests its own cfgBit; for example, cfgBit 4 uses mask 0x10.
                    bit = (uint)(1 << valueOptions[vmIndex].subMenuItems[i].cfgBit);
                    value = ((flag & bit) != 0);
                    // Locked options keep their value unless the configuration instance reports
                    // top of the range.
                    if (valueOptions[vmIndex].subMenuItems[i].Enabled || AppManager.configInstance.IsTopOfTheRange)
                    {
                        valueOptions[vmIndex].subMenuItems[i].OnMenu = value;
                    }
                }

                // Select menus also load their default-enabled flags into OnKey.
                if (IsSelectMenu(menuIndex))
                {
                    for (int i = 0; i < valueOptions[vmIndex].subMenuItems.Count; i++)
                    {
                        // Hot menu flag will indicate if menu is currently in use 
                        if (presetUsed < 2)
                        {
                            // Older format: the select flag for an option sits in the upper byte
                            // of its stored preset word, so shift by 8 extra bits. Example: cfgBit 2 is
                            // tested with mask 0x0400.
                            value = ((presetData[dataOffset] & (1 << (valueOptions[vmIndex].subMenuItems[i].cfgBit + 8))) != 0);
                        }
                        else
                        {
                            // Version 2 and above keep the select flags in their own word, one bit
                            // per cfgBit with no shift. For example, cfgBit 2 uses mask 0x0004.
                            presetMenu = presetMenuData[dataOffset];
                            value = ((presetMenu & (1 << valueOptions[vmIndex].subMenuItems[i].cfgBit)) != 0);
                        }

                        // OnKey follows the same lock rule as OnMenu above.
                        if (valueOptions[vmIndex].subMenuItems[i].Enabled || AppManager.configInstance.IsTopOfTheRange)
                        {
                            valueOptions[vmIndex].subMenuItems[i].OnKey = value;
                        }
                    }
                }
                // Setting is assigned even when it is null, which clears any previous choice on
                // the row.
                valueOptions[vmIndex].Setting = subMenuItem;
                vmIndex++;
            }
        }

        /// <summary>
        ///  PackData - Process the individual Menu items into binary config data.
        /// </summary>
        public override void PackData(bool asPBformat = false)
        {
            dgProfileMenu.CommitEdit(DataGridEditingUnit.Row, true);                     // grid combo boxes can retain their setting - so force just in case
            // The protobuf path skips the word arrays entirely and builds the message from the
            // rows.
            if (asPBformat)
            {
                var pbcfg = ToPB();
                pbcfg.Identifier = protobuf.ProtobufSerializer.UpdateConfigHeader();
                // The serialized bytes are copied to the start of dataArray, and bytes past their
                // length keep their earlier contents. Array.CopyTo throws if the result is longer
                // than the 65536-byte buffer.
                protobuf.ProtobufSerializer.ProtoConfigSerialize<Vloc3MenuCfg>(pbcfg).CopyTo(dataArray, 0);
                return;
            }

            // Starts from a blank state: no flags anywhere, and 0xFFFF presets and select words
            // for every menu the variant does not show.
            Array.Clear(menuData, 0, menuData.Length);
            for (int i = 0; i < presetData.Length; i++)
            {
                presetData[i] = 0xFFFF;          // the config array has the default settings for lower byte
                presetMenuData[i] = 0xFFFF;
            }

            int vmIndex = 0;
            foreach (ProfileItem index in locatorMenu)
            {
                int menuIndex = (int)index;
                uint flag = 0;
                // 0xFF in the low byte stands for no preset, and the upper byte stays 0 because
                // the select flags now go in presetMenuData.
                ushort presetConfig = 0xFF;
                ushort presetMenuConfig = 0;

                int len = menuItems[menuIndex].Length;

                // Preset menu item
                int indexOf = Array.IndexOf(valueOptions[vmIndex].ValueArray, valueOptions[vmIndex].Setting);
                // Position 0 is the menu title, so only a real option sets a preset. Its bitNumber
                // minus one is stored; for example, bitNumber 3 stores 2.
                if (indexOf > 0)
                {
                    presetConfig = (ushort)(valueOptions[vmIndex].MenuArray[indexOf].bitNumber- 1);       // -1 since the config value is zero based
                }

                // Bit 0 marks the menu itself as shown.
                if (valueOptions[vmIndex].OnMenu)
                {
                    flag = 1;
                }
                for (int i = 0; i < valueOptions[vmIndex].subMenuItems.Count; i++)
                {
                    if (valueOptions[vmIndex].subMenuItems[i].OnMenu)
                    {
                        // Option bits use cfgBit directly. The unsigned 1U allows a shift up to
                        // bit 31 for the long Language row.
                        flag |= 1U << valueOptions[vmIndex].subMenuItems[i].cfgBit;
                    }
                }

                if (IsSelectMenu(menuIndex))
                {
                    // generate submenu bit mask
                    for (int i = 0; i < valueOptions[vmIndex].subMenuItems.Count; i++)
                    {
                        if (valueOptions[vmIndex].subMenuItems[i].OnKey)
                        {
                            // Select flags use the same cfgBit positions in their own word rather
                            // than the preset's upper byte. This matches the version CopyDataOut
                            // writes.
                            presetMenuConfig |= (ushort)(1 << valueOptions[vmIndex].subMenuItems[i].cfgBit);
                        }
                    }
                }

                var dataOffset = DataOffset(menuIndex);
                // Only the low 16 bits go here; for Language the upper half goes into the next
                // word below.
                menuData[dataOffset] = (ushort)flag;
                if (flag == 0)
                {
                    // A menu with nothing shown gets no preset, whatever Setting was chosen.
                    presetConfig |= 0x00FF;
                }
                presetData[dataOffset] = presetConfig;
                presetMenuData[dataOffset] = presetMenuConfig;
                // Only Language exceeds 16 entries; its option bits 16 to 31 fill the word that
                // DataOffset reserved.
                if (len > 16)
                {
                    menuData[dataOffset + 1] = (ushort)(flag >> 16);
                }
                vmIndex++;
            }

            // Inverts the flag words, lays out all three arrays in dataArray and writes the header
            // bytes.
            CopyDataOut();
        }
        #endregion
        /// <summary>
        /// Overrides the base buffer with this tab's fixed 64 KiB array. Both formats read and
        /// write from offset 0.
        /// </summary>
        public override byte[] dataArray
        {
            get { return _da; }
            set { _da = value; }
        }

        private byte[] _da = new byte[65536];

        #region UI Mapping
        /// <summary>
        /// Takes a snapshot of one grid row in the form ToPB needs: the shown flag, the preset, the
        /// shown options and, for select menus, the default-enabled options, as bitNumber or cfgBit
        /// values.
        /// </summary>
        private UImenuItem getUIvalues(int rowIndex, bool selectMenu = false)
        {
            UImenuItem item = new UImenuItem();

            item.OnMenu = valueOptions[rowIndex].OnMenu;
            // 0 is sent when the row has no chosen option.
            item.preset = 0;       // default
            // The title is at position 0 of ValueArray, so a row whose Setting is the title, or is
            // not found, gives an index of 0 or -1 and keeps the 0 preset.
            int indexOf = Array.IndexOf(valueOptions[rowIndex].ValueArray, valueOptions[rowIndex].Setting);
            if (indexOf > 0)
            {
                // Unlike the legacy path, the bitNumber is kept as it is, with no minus one, and
                // ToPB casts it straight to the message's enum.
                item.preset = valueOptions[rowIndex].MenuArray[indexOf].bitNumber;
            }

            item.items.Clear();
            for (int i = 0; i < valueOptions[rowIndex].subMenuItems.Count; i++)
            {
                if (valueOptions[rowIndex].subMenuItems[i].OnMenu)
                {
                    // Options are reported by cfgBit, in the order of the row's option list.
                    item.items.Add(valueOptions[rowIndex].subMenuItems[i].cfgBit);
                }
            }

            if (selectMenu)
            {
                // The selectItems list is filled only for the four select menus, so for any other
                // row it stays empty.
                item.selectItems.Clear();
                for (int i = 0; i < valueOptions[rowIndex].subMenuItems.Count; i++)
                {
                    if (valueOptions[rowIndex].subMenuItems[i].OnKey)
                    {
                        item.selectItems.Add(valueOptions[rowIndex].subMenuItems[i].cfgBit);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Applies a UImenuItem built by FromPB to row rowIndex while honouring locks: disabled
        /// rows keep OnMenu, and disabled options keep OnMenu and OnKey unless the configuration
        /// instance reports top of the range.
        /// </summary>
        private void setUIvalues(int rowIndex, int maxItems, UImenuItem item, bool selectMenu = false)
        {
            if (valueOptions[rowIndex].Enabled)
            {
                valueOptions[rowIndex].OnMenu = item.OnMenu;
            }
            // Clearing first makes the listed options the complete set. Any cfgBit in item.items
            // that matches no option is ignored.
            for (int i = 0; i < valueOptions[rowIndex].subMenuItems.Count; i++)
            {
                if (valueOptions[rowIndex].subMenuItems[i].Enabled || AppManager.configInstance.IsTopOfTheRange)
                {
                    valueOptions[rowIndex].subMenuItems[i].OnMenu = false;
                }
            }
            for (int i = 0; i < item.items.Count; i++)
            {
                for (int j = 0; j < valueOptions[rowIndex].subMenuItems.Count; j++)
                {
                    // Matching is by cfgBit, not list position, so the order of item.items does
                    // not matter.
                    if (item.items[i] == valueOptions[rowIndex].subMenuItems[j].cfgBit)
                    {
                        if (valueOptions[rowIndex].subMenuItems[j].Enabled || AppManager.configInstance.IsTopOfTheRange)
                        {
                            valueOptions[rowIndex].subMenuItems[j].OnMenu = true;
                        }
                    }
                }
            }
            if (selectMenu)
            {
                // The default-enabled flags are reset and refilled only for select menus; on other
                // rows OnKey is left alone.
                for (int i = 0; i < valueOptions[rowIndex].subMenuItems.Count; i++)
                {
                    if (valueOptions[rowIndex].subMenuItems[i].Enabled || AppManager.configInstance.IsTopOfTheRange)
                    {
                        valueOptions[rowIndex].subMenuItems[i].OnKey = false;
                    }
                }
                for (int i = 0; i < item.selectItems.Count; i++)
                {
                    for (int j = 0; j < valueOptions[rowIndex].subMenuItems.Count; j++)
                    {
                        if (item.selectItems[i] == valueOptions[rowIndex].subMenuItems[j].cfgBit)
                        {
                            if (valueOptions[rowIndex].subMenuItems[j].Enabled || AppManager.configInstance.IsTopOfTheRange)
                            {
                                valueOptions[rowIndex].subMenuItems[j].OnKey = true;
                            }
                        }
                    }
                }
            }
            // index falls back to position 0, the title entry, when no bitNumber equals the
            // preset, so the row shows its title as the setting.
            int index = 0;
            for (int i = 0; i < valueOptions[rowIndex].MenuArray.Length; i++)
            {
                if (item.preset == valueOptions[rowIndex].MenuArray[i].bitNumber)
                {
                    index = i;
                    break;
                }
            }
            // maxItems comes from the same menuItems row as MenuArray, so this keeps index within
            // that row.
            if (index < 0 || index >= maxItems)
            {
                index = 0;
            }
            // ValueArray is read at the same position as MenuArray, so the two must line up entry
            // for entry.
            valueOptions[rowIndex].Setting = valueOptions[rowIndex].ValueArray[index];
        }
        #endregion

        #region ProtoBuffer Format
        /// <summary>
        /// Loads a protobuf menu message into the rows, with one switch case per ProfileItem in
        /// locatorMenu. Each case copies its part of the message into a UImenuItem and hands it to
        /// setUIvalues. A null message changes nothing.
        /// </summary>
        public void FromPB(Vloc3MenuCfg pb)
        {
            if (pb != null)
            {
                // idx advances in the loop's iterator, so a continue for a missing submessage
                // still moves on to the next row and idx stays equal to i.
                int idx = 0;
                ProfileItem[] items = locatorMenu;
                for (int i = 0; i < items.Length; idx++, i++)
                {
                    ProfileItem ix = items[i];
                    int menuIndex = (int)ix;
                    // maxItems is the row's entry count, title included.
                    int maxItems = menuItems[menuIndex].Length;
                    UImenuItem item = null;
                    switch (ix)
                    {
                        case ProfileItem.SpeakerVolume:
                            item = new UImenuItem();
                            // A missing Volume message leaves the row untouched.
                            if (pb.Menu.Volume == null) continue;
                            item.OnMenu = pb.Menu.Volume.OnMenu;
                            // DefaultSetting is used as a bitNumber; setUIvalues maps it to the
                            // entry with that bitNumber.
                            item.preset = (int)pb.Menu.Volume.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Volume.Options.Count; j++)
                            {
                                // Option enum values are taken as cfgBit numbers without
                                // translation.
                                item.items.Add((int)pb.Menu.Volume.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.Backlight:
                            item = new UImenuItem();
                            // Backlight follows the same pattern: shown flag, a default as
                            // bitNumber, and options as cfgBit numbers.
                            if (pb.Menu.Backlight == null) continue;
                            item.OnMenu = pb.Menu.Backlight.OnMenu;
                            item.preset = (int)pb.Menu.Backlight.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Backlight.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Backlight.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.Units:
                            item = new UImenuItem();
                            // The Units row reads the DistanceUnit message.
                            if (pb.Menu.DistanceUnit == null) continue;
                            item.OnMenu = pb.Menu.DistanceUnit.OnMenu;
                            item.preset = (int)pb.Menu.DistanceUnit.DefaultSetting;
                            for (int j = 0; j < pb.Menu.DistanceUnit.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.DistanceUnit.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.ContinuousInfo:
                            item = new UImenuItem();
                            // ContinuousInfo maps one to one onto the message of the same name.
                            if (pb.Menu.ContinuousInfo == null) continue;
                            item.OnMenu = pb.Menu.ContinuousInfo.OnMenu;
                            item.preset = (int)pb.Menu.ContinuousInfo.DefaultSetting;
                            for (int j = 0; j < pb.Menu.ContinuousInfo.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.ContinuousInfo.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.Warnings:
                            item = new UImenuItem();
                            // Warnings has no default setting. Only the shown options and the
                            // default-enabled ones are copied, and passing true marks it as a
                            // select menu.
                            if (pb.Menu.Warnings == null) continue;
                            item.OnMenu = pb.Menu.Warnings.OnMenu;
                            for (int j = 0; j < pb.Menu.Warnings.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Warnings.Options[j]);
                            }
                            for (int j = 0; j < pb.Menu.Warnings.DefaultEnableds.Count; j++)
                            {
                                // DefaultEnableds fill selectItems, which setUIvalues turns into
                                // OnKey by cfgBit.
                                item.selectItems.Add((int)pb.Menu.Warnings.DefaultEnableds[j]);
                            }
                            setUIvalues(idx, maxItems, item, true);
                            break;

                        case ProfileItem.LocatePerspective:
                            item = new UImenuItem();
                            // LocatePerspective reads the LocateView message and is a select menu,
                            // so its default-enabled list is loaded too.
                            if (pb.Menu.LocateView == null) continue;
                            item.OnMenu = pb.Menu.LocateView.OnMenu;
                            item.preset = (int)pb.Menu.LocateView.DefaultSetting;
                            for (int j = 0; j < pb.Menu.LocateView.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.LocateView.Options[j]);
                            }
                            for (int j = 0; j < pb.Menu.LocateView.DefaultEnableds.Count; j++)
                            {
                                item.selectItems.Add((int)pb.Menu.LocateView.DefaultEnableds[j]);
                            }
                            setUIvalues(idx, maxItems, item, true);
                            break;

                        case ProfileItem.PerspectiveClassic:
                            item = new UImenuItem();
                            // PerspectiveClassic reads the Classic message, also as a select menu.
                            if (pb.Menu.Classic == null) continue;
                            item.OnMenu = pb.Menu.Classic.OnMenu;
                            item.preset = (int)pb.Menu.Classic.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Classic.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Classic.Options[j]);
                            }
                            for (int j = 0; j < pb.Menu.Classic.DefaultEnableds.Count; j++)
                            {
                                item.selectItems.Add((int)pb.Menu.Classic.DefaultEnableds[j]);
                            }
                            setUIvalues(idx, maxItems, item, true);
                            break;
                        case ProfileItem.SoundsMenu:
                            item = new UImenuItem();
                            // The Sounds row takes only the parent message's shown flag; the next
                            // three cases read its three children.
                            if (pb.Menu.Sounds == null) continue;
                            item.OnMenu = pb.Menu.Sounds.OnMenu;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.PowerSound:
                            item = new UImenuItem();
                            // PowerSound is a child of Sounds, so the null check is on the parent
                            // message.
                            if (pb.Menu.Sounds == null) continue;
                            item.OnMenu = pb.Menu.Sounds.PowerSound.OnMenu;
                            item.preset = (int)pb.Menu.Sounds.PowerSound.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Sounds.PowerSound.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Sounds.PowerSound.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.RadioSound:
                            item = new UImenuItem();
                            // RadioSound is another child of Sounds, read with the same parent
                            // check.
                            if (pb.Menu.Sounds == null) continue;
                            item.OnMenu = pb.Menu.Sounds.RadioSound.OnMenu;
                            item.preset = (int)pb.Menu.Sounds.RadioSound.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Sounds.RadioSound.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Sounds.RadioSound.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.ActiveSound:
                            item = new UImenuItem();
                            // ActiveSound is the third child of Sounds, with its own option enum.
                            if (pb.Menu.Sounds == null) continue;
                            item.OnMenu = pb.Menu.Sounds.ActiveSound.OnMenu;
                            item.preset = (int)pb.Menu.Sounds.ActiveSound.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Sounds.ActiveSound.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Sounds.ActiveSound.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.SignalStrengthUnits:
                            item = new UImenuItem();
                            // The SignalStrengthUnits row is carried in the Mag5000 message.
                            if (pb.Menu.Mag5000 == null) continue;
                            item.OnMenu = pb.Menu.Mag5000.OnMenu;
                            item.preset = (int)pb.Menu.Mag5000.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Mag5000.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Mag5000.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.SOLLEVOScreenStyle:
                            item = new UImenuItem();
                            // The SOLLEVOScreenStyle row reads the SollevoStyle message.
                            if (pb.Menu.SollevoStyle == null) continue;
                            item.OnMenu = pb.Menu.SollevoStyle.OnMenu;
                            item.preset = (int)pb.Menu.SollevoStyle.DefaultSetting;
                            for (int j = 0; j < pb.Menu.SollevoStyle.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.SollevoStyle.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.PowerDown:
                            item = new UImenuItem();
                            // The PowerDown row reads the PowerOff message.
                            if (pb.Menu.PowerOff == null) continue;
                            item.OnMenu = pb.Menu.PowerOff.OnMenu;
                            item.preset = (int)pb.Menu.PowerOff.DefaultSetting;
                            for (int j = 0; j < pb.Menu.PowerOff.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.PowerOff.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.CoordinateFormat:
                            item = new UImenuItem();
                            // The CoordinateFormat row reads the CoordFormat message.
                            if (pb.Menu.CoordFormat == null) continue;
                            item.OnMenu = pb.Menu.CoordFormat.OnMenu;
                            item.preset = (int)pb.Menu.CoordFormat.DefaultSetting;
                            for (int j = 0; j < pb.Menu.CoordFormat.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.CoordFormat.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.PositionAccuracyUnits:
                            item = new UImenuItem();
                            // The PositionAccuracyUnits row reads the PosAccyUnits message.
                            if (pb.Menu.PosAccyUnits == null) continue;
                            item.OnMenu = pb.Menu.PosAccyUnits.OnMenu;
                            item.preset = (int)pb.Menu.PosAccyUnits.DefaultSetting;
                            for (int j = 0; j < pb.Menu.PosAccyUnits.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.PosAccyUnits.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.CloudData:
                            item = new UImenuItem();
                            // CloudData maps onto the message of the same name.
                            if (pb.Menu.CloudData == null) continue;
                            item.OnMenu = pb.Menu.CloudData.OnMenu;
                            item.preset = (int)pb.Menu.CloudData.DefaultSetting;
                            for (int j = 0; j < pb.Menu.CloudData.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.CloudData.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.GPSSource:
                            item = new UImenuItem();
                            // The GPSSource row reads the GpsSrc message.
                            if (pb.Menu.GpsSrc == null) continue;
                            item.OnMenu = pb.Menu.GpsSrc.OnMenu;
                            item.preset = (int)pb.Menu.GpsSrc.DefaultSetting;
                            for (int j = 0; j < pb.Menu.GpsSrc.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.GpsSrc.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.Language:
                            item = new UImenuItem();
                            // Language options can reach cfgBit values above 15; setUIvalues
                            // matches them by cfgBit like any other option.
                            if (pb.Menu.Language == null) continue;
                            item.OnMenu = pb.Menu.Language.OnMenu;
                            item.preset = (int)pb.Menu.Language.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Language.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Language.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.SurveyType:
                            item = new UImenuItem();
                            // Survey carries no default setting, only its list of options.
                            if (pb.Menu.Survey == null) continue;
                            item.OnMenu = pb.Menu.Survey.OnMenu;
                            for (int j = 0; j < pb.Menu.Survey.Options.Count; j++)
                            {
                                int k;
                                // UtilType values are translated to the positions of the Survey
                                // Type row, from Unknown at 1 to Oil at 10; any value not listed
                                // falls to 1.
                                switch (pb.Menu.Survey.Options[j])
                                {
                                    default:
                                    case UtilType.UtilUnknown: k = 1; break;
                                    case UtilType.UtilElectric: k = 2; break;
                                    case UtilType.UtilGas: k = 3; break;
                                    case UtilType.UtilCommunications: k = 4; break;
                                    case UtilType.UtilPotableWater: k = 5; break;
                                    case UtilType.UtilReclaimWater: k = 6; break;
                                    case UtilType.UtilSewer: k = 7; break;
                                    case UtilType.UtilTempSurvey: k = 8; break;
                                    case UtilType.UtilProposedExcavatn: k = 9; break;
                                    case UtilType.UtilOil: k = 10; break;
                                }
                                item.items.Add(k);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.TallAdapter:
                            item = new UImenuItem();
                            // TallAdapter maps onto the message of the same name.
                            if (pb.Menu.TallAdapter == null) continue;
                            item.OnMenu = pb.Menu.TallAdapter.OnMenu;
                            item.preset = (int)pb.Menu.TallAdapter.DefaultSetting;
                            for (int j = 0; j < pb.Menu.TallAdapter.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.TallAdapter.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.MarkerLocate:
                            item = new UImenuItem();
                            // The MarkerLocate row reads the Marker message and is a select menu.
                            if (pb.Menu.Marker == null) continue;
                            item.OnMenu = pb.Menu.Marker.OnMenu;
                            item.preset = (int)pb.Menu.Marker.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Marker.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Marker.Options[j]);
                            }
                            for (int j = 0; j < pb.Menu.Marker.DefaultEnableds.Count; j++)
                            {
                                item.selectItems.Add((int)pb.Menu.Marker.DefaultEnableds[j]);
                            }
                            setUIvalues(idx, maxItems, item, true);
                            break;

                        case ProfileItem.TiltLog:
                            item = new UImenuItem();
                            // The TiltLog row reads the Tilt message.
                            if (pb.Menu.Tilt == null) continue;
                            item.OnMenu = pb.Menu.Tilt.OnMenu;
                            item.preset = (int)pb.Menu.Tilt.DefaultSetting;
                            for (int j = 0; j < pb.Menu.Tilt.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.Tilt.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.AutoLogFeatures:
                            item = new UImenuItem();
                            // The AutoLogFeatures row reads the AutoFeatures message.
                            if (pb.Menu.AutoFeatures == null) continue;
                            item.OnMenu = pb.Menu.AutoFeatures.OnMenu;
                            item.preset = (int)pb.Menu.AutoFeatures.DefaultSetting;
                            for (int j = 0; j < pb.Menu.AutoFeatures.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.AutoFeatures.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.DmFrequencies:
                            item = new UImenuItem();
                            // The DmFrequencies row reads the DmFrequency message.
                            if (pb.Menu.DmFrequency == null) continue;
                            item.OnMenu = pb.Menu.DmFrequency.OnMenu;
                            item.preset = (int)pb.Menu.DmFrequency.DefaultSetting;
                            for (int j = 0; j < pb.Menu.DmFrequency.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.DmFrequency.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.DmSimultaneousInfo:
                            item = new UImenuItem();
                            // The DmSimultaneousInfo row reads the DmSimultaneous message.
                            if (pb.Menu.DmSimultaneous == null) continue;
                            item.OnMenu = pb.Menu.DmSimultaneous.OnMenu;
                            item.preset = (int)pb.Menu.DmSimultaneous.DefaultSetting;
                            for (int j = 0; j < pb.Menu.DmSimultaneous.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.DmSimultaneous.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.DmCurrentLive:
                            item = new UImenuItem();
                            // The DmCurrentLive row reads the DmCurrent message.
                            if (pb.Menu.DmCurrent == null) continue;
                            item.OnMenu = pb.Menu.DmCurrent.OnMenu;
                            item.preset = (int)pb.Menu.DmCurrent.DefaultSetting;
                            for (int j = 0; j < pb.Menu.DmCurrent.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.DmCurrent.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.DmCurrentWarning:
                            item = new UImenuItem();
                            // The DmCurrentWarning row reads the DmWarning message.
                            if (pb.Menu.DmWarning == null) continue;
                            item.OnMenu = pb.Menu.DmWarning.OnMenu;
                            item.preset = (int)pb.Menu.DmWarning.DefaultSetting;
                            for (int j = 0; j < pb.Menu.DmWarning.Options.Count; j++)
                            {
                                item.items.Add((int)pb.Menu.DmWarning.Options[j]);
                            }
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.LogFeature:
                            item = new UImenuItem();
                            // Menus without options are plain booleans on the Menu message, so
                            // there is no null check and item.items stays empty.
                            item.OnMenu = pb.Menu.LogFeature;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.WalkBack:
                            item = new UImenuItem();
                            // The WalkBack row reads the Walkback boolean.
                            item.OnMenu = pb.Menu.Walkback;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.PipeDiameter:
                            item = new UImenuItem();
                            // PipeDiameter is a boolean with the same name on the message.
                            item.OnMenu = pb.Menu.PipeDiameter;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.FrequencyMenu:
                            item = new UImenuItem();
                            // The FrequencyMenu row reads the Frequency boolean.
                            item.OnMenu = pb.Menu.Frequency;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.SatelliteInfo:
                            item = new UImenuItem();
                            // SatelliteInfo is a boolean with the same name.
                            item.OnMenu = pb.Menu.SatelliteInfo;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.BluetoothPairing:
                            item = new UImenuItem();
                            // BluetoothPairing is a boolean with the same name.
                            item.OnMenu = pb.Menu.BluetoothPairing;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.txLink:
                            item = new UImenuItem();
                            // The txLink row reads the TxLink boolean.
                            item.OnMenu = pb.Menu.TxLink;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.txControl:
                            item = new UImenuItem();
                            // The txControl row reads the TxControl boolean.
                            item.OnMenu = pb.Menu.TxControl;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.Diagnostics:
                            item = new UImenuItem();
                            // Diagnostics is a boolean with the same name.
                            item.OnMenu = pb.Menu.Diagnostics;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.PitchAndRoll:
                            item = new UImenuItem();
                            // The PitchAndRoll row reads the PitchRoll boolean.
                            item.OnMenu = pb.Menu.PitchRoll;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.DiscreteFourierTransform:
                            item = new UImenuItem();
                            // The DiscreteFourierTransform row reads the Dft boolean.
                            item.OnMenu = pb.Menu.Dft;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.MarkerDiagnostics:
                            item = new UImenuItem();
                            // The MarkerDiagnostics row reads the MlDiagnostics boolean.
                            item.OnMenu = pb.Menu.MlDiagnostics;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.GpsDeviation:
                            item = new UImenuItem();
                            // GpsDeviation is a boolean with the same name.
                            item.OnMenu = pb.Menu.GpsDeviation;
                            setUIvalues(idx, maxItems, item);
                            break;

                        case ProfileItem.SurveyView:
                            item = new UImenuItem();
                            // SurveyView is a boolean with the same name.
                            item.OnMenu = pb.Menu.SurveyView;
                            setUIvalues(idx, maxItems, item);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Builds a fresh message from the current rows. Menus absent from locatorMenu are left
        /// unset in the message.
        /// </summary>
        public Vloc3MenuCfg ToPB()
        {
            var pb = new Vloc3MenuCfg();
            var m = new Vloc3Menu();

            int idx = 0;
            // One sounds object is shared by the four sound rows. Each row fills its part, and the
            // ActiveSound case attaches it to the menu.
            SoundsMenu soundsMenu = new SoundsMenu();
            ProfileItem[] items = locatorMenu;
            // As in FromPB, idx steps with i and names the grid row for the current menu.
            for (int i = 0; i < items.Length; idx++, i++)
            {
                ProfileItem item = items[i];
                UImenuItem menuItem;
                switch (item)
                {
                    case ProfileItem.SpeakerVolume:
                        menuItem = getUIvalues(idx);
                        var volume = new VolumeMenu();
                        volume.OnMenu = menuItem.OnMenu;
                        // preset is a bitNumber, or 0 when there is none, and is cast to Volume
                        // without translation, so the enum value equals the bitNumber.
                        volume.DefaultSetting = (Volume)menuItem.preset;
                        volume.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            // Option cfgBit numbers are cast the same way.
                            volume.Options.Add((Volume)menuItem.items[j]);
                        }
                        m.Volume = volume;
                        break;

                    case ProfileItem.Backlight:
                        menuItem = getUIvalues(idx);
                        var backlight = new BacklightMenu();
                        backlight.OnMenu = menuItem.OnMenu;
                        // Backlight follows the Volume pattern with its own enum.
                        backlight.DefaultSetting = (Backlight)menuItem.preset;
                        backlight.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            backlight.Options.Add((Backlight)menuItem.items[j]);
                        }
                        m.Backlight = backlight;
                        break;

                    case ProfileItem.Units:
                        menuItem = getUIvalues(idx);
                        var distance = new DistanceUnitMenu();
                        distance.OnMenu = menuItem.OnMenu;
                        // The Units row goes out as the DistanceUnit message.
                        distance.DefaultSetting = (DistanceUnit)menuItem.preset;
                        distance.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            distance.Options.Add((DistanceUnit)menuItem.items[j]);
                        }
                        m.DistanceUnit = distance;
                        break;

                    case ProfileItem.ContinuousInfo:
                        menuItem = getUIvalues(idx);
                        var contInfo = new ContInfoMenu();
                        contInfo.OnMenu = menuItem.OnMenu;
                        // ContinuousInfo uses the ContInfo enum for both the default and the
                        // options.
                        contInfo.DefaultSetting = (ContInfo)menuItem.preset;
                        contInfo.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            contInfo.Options.Add((ContInfo)menuItem.items[j]);
                        }
                        m.ContinuousInfo = contInfo;
                        break;

                    case ProfileItem.Warnings:
                        // Passing true asks getUIvalues for the default-enabled list as well.
                        menuItem = getUIvalues(idx, true);
                        var warn = new WarningMenu();
                        warn.OnMenu = menuItem.OnMenu;
                        
                        warn.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            warn.Options.Add((Warning)menuItem.items[j]);
                        }
                        // Warnings sends no default setting, only the options and the
                        // default-enabled ones.
                        warn.DefaultEnableds.Clear();
                        for (int j = 0; j < menuItem.selectItems.Count; j++ )
                        {
                            warn.DefaultEnableds.Add((Warning)menuItem.selectItems[j]);
                        }
                        m.Warnings = warn;
                        break;

                    case ProfileItem.LocatePerspective:
                        menuItem = getUIvalues(idx, true);
                        var loc = new LocateViewMenu();
                        loc.OnMenu = menuItem.OnMenu;
                        // global:: picks the top-level LocateView type rather than another type of
                        // that name in scope.
                        loc.DefaultSetting = (global::LocateView)menuItem.preset;
                        loc.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            loc.Options.Add((global::LocateView)menuItem.items[j]);
                        }
                        loc.DefaultEnableds.Clear();
                        for (int j = 0; j < menuItem.selectItems.Count; j++)
                        {
                            // The default-enabled options go out with the same enum as the
                            // options.
                            loc.DefaultEnableds.Add((global::LocateView)menuItem.selectItems[j]);
                        }
                        m.LocateView = loc;
                        break;

                    case ProfileItem.PerspectiveClassic:
                        menuItem = getUIvalues(idx, true);
                        var cla = new ClassicMenu();
                        cla.OnMenu = menuItem.OnMenu;
                        // PerspectiveClassic is sent as the Classic message with ClassicMode
                        // values.
                        cla.DefaultSetting = (ClassicMode)menuItem.preset;
                        cla.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            cla.Options.Add((ClassicMode)menuItem.items[j]);
                        }
                        cla.DefaultEnableds.Clear();
                        for (int j = 0; j < menuItem.selectItems.Count; j++)
                        {
                            cla.DefaultEnableds.Add((ClassicMode)menuItem.selectItems[j]);
                        }
                        m.Classic = cla;
                        break;

                    case ProfileItem.SoundsMenu:
                        menuItem = getUIvalues(idx);
                        // The Sounds row sets only the shared object's shown flag.
                        soundsMenu.OnMenu = menuItem.OnMenu;              
                        break;

                    case ProfileItem.PowerSound:
                        menuItem = getUIvalues(idx);
                        var pSnd = new PassiveSoundMenu();
                        pSnd.OnMenu = menuItem.OnMenu;
                        pSnd.DefaultSetting = (PassiveSound)menuItem.preset;
                        pSnd.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            pSnd.Options.Add((PassiveSound)menuItem.items[j]);
                        }
                        // PowerSound and RadioSound share the PassiveSoundMenu type but are stored
                        // in separate slots.
                        soundsMenu.PowerSound = pSnd;      
                        break;

                    case ProfileItem.RadioSound:
                        menuItem = getUIvalues(idx);
                        var rSnd = new PassiveSoundMenu();
                        rSnd.OnMenu = menuItem.OnMenu;
                        rSnd.DefaultSetting = (PassiveSound)menuItem.preset;
                        rSnd.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            rSnd.Options.Add((PassiveSound)menuItem.items[j]);
                        }
                        // RadioSound takes the second slot of the shared sounds object.
                        soundsMenu.RadioSound = rSnd;
                        break;

                    case ProfileItem.ActiveSound:
                        menuItem = getUIvalues(idx);
                        var aSnd = new ActiveSoundMenu();
                        aSnd.OnMenu = menuItem.OnMenu;
                        aSnd.DefaultSetting = (ActiveSound)menuItem.preset;
                        aSnd.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            aSnd.Options.Add((ActiveSound)menuItem.items[j]);
                        }
                        soundsMenu.ActiveSound = aSnd;
                        // m.Sounds is assigned only here, so the sounds message exists only when
                        // ActiveSound is in the variant's list. Because it is the same object,
                        // settings from sound cases visited after this one still end up in it.
                        m.Sounds = soundsMenu;
                        break;

                    case ProfileItem.SignalStrengthUnits:
                        menuItem = getUIvalues(idx);
                        var mag = new Mag5000Menu();
                        mag.OnMenu = menuItem.OnMenu;
                        // SignalStrengthUnits goes out as Mag5000.
                        mag.DefaultSetting = (Mag5000)menuItem.preset;
                        mag.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            mag.Options.Add((Mag5000)menuItem.items[j]);
                        }
                        m.Mag5000 = mag;
                        break;

                    case ProfileItem.SOLLEVOScreenStyle:
                        menuItem = getUIvalues(idx);
                        var sty = new SollevoStyleMenu();
                        sty.OnMenu = menuItem.OnMenu;
                        // SOLLEVOScreenStyle uses the SollevoStyle enum.
                        sty.DefaultSetting = (SollevoStyle)menuItem.preset;
                        sty.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            sty.Options.Add((SollevoStyle)menuItem.items[j]);
                        }
                        m.SollevoStyle = sty;
                        break;

                    case ProfileItem.PowerDown:
                        menuItem = getUIvalues(idx);
                        var off = new PowerOffMenu();
                        off.OnMenu = menuItem.OnMenu;
                        // PowerDown goes out as the PowerOff message.
                        off.DefaultSetting = (PowerOff)menuItem.preset;
                        off.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            off.Options.Add((PowerOff)menuItem.items[j]);
                        }
                        m.PowerOff = off;
                        break;

                    case ProfileItem.CoordinateFormat:
                        menuItem = getUIvalues(idx);
                        var coord = new CoordFormatMenu();
                        coord.OnMenu = menuItem.OnMenu;
                        // CoordinateFormat uses the CoordFormat enum.
                        coord.DefaultSetting = (CoordFormat)menuItem.preset;
                        coord.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            coord.Options.Add((CoordFormat)menuItem.items[j]);
                        }
                        m.CoordFormat = coord;
                        break;

                    case ProfileItem.PositionAccuracyUnits:
                        menuItem = getUIvalues(idx);
                        var accy = new PosAccyUnitsMenu();
                        accy.OnMenu = menuItem.OnMenu;
                        // PositionAccuracyUnits uses the PosAccyUnits enum.
                        accy.DefaultSetting = (PosAccyUnits)menuItem.preset;
                        accy.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            accy.Options.Add((PosAccyUnits)menuItem.items[j]);
                        }
                        m.PosAccyUnits = accy;
                        break;

                    case ProfileItem.CloudData:
                        menuItem = getUIvalues(idx);
                        var cl = new CloudDataMenu();
                        cl.OnMenu = menuItem.OnMenu;
                        // CloudData goes out under the name it has on the grid.
                        cl.DefaultSetting = (CloudData)menuItem.preset;
                        cl.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            cl.Options.Add((CloudData)menuItem.items[j]);
                        }
                        m.CloudData = cl;
                        break;

                    case ProfileItem.GPSSource:
                        menuItem = getUIvalues(idx);
                        var gps = new GpsSrcMenu();
                        gps.OnMenu = menuItem.OnMenu;
                        // GPSSource goes out as the GpsSrc message.
                        gps.DefaultSetting = (GpsSrc)menuItem.preset;
                        gps.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            gps.Options.Add((GpsSrc)menuItem.items[j]);
                        }
                        m.GpsSrc = gps;
                        break;

                    case ProfileItem.Language:
                        menuItem = getUIvalues(idx);
                        var lang = new LanguageMenu();
                        lang.OnMenu = menuItem.OnMenu;
                        // global:: selects the top-level Language enum rather than the ProfileItem
                        // member or another type of that name.
                        lang.DefaultSetting = (global::Language)menuItem.preset;
                        lang.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            lang.Options.Add((global::Language)menuItem.items[j]);
                        }
                        m.Language = lang;
                        break;

                    case ProfileItem.SurveyType:
                        menuItem = getUIvalues(idx);
                        var survey = new SurveyMenu();
                        survey.OnMenu = menuItem.OnMenu;
                        // Survey sends only its options, with no default setting.
                        survey.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            UtilType k;
                            // Table positions map back to UtilType. Positions 0 and 1, and any
                            // unlisted number, become UtilUnknown, the reverse of the mapping in
                            // FromPB.
                            switch (menuItem.items[j])
                            {
                                default:
                                case 0: 
                                case 1: k = UtilType.UtilUnknown; break;
                                case 2: k = UtilType.UtilElectric; break;
                                case 3: k = UtilType.UtilGas; break;
                                case 4: k = UtilType.UtilCommunications; break;
                                case 5: k = UtilType.UtilPotableWater; break;
                                case 6: k = UtilType.UtilReclaimWater; break;
                                case 7: k = UtilType.UtilSewer; break;
                                case 8: k = UtilType.UtilTempSurvey; break;
                                case 9: k = UtilType.UtilProposedExcavatn; break;
                                case 10: k = UtilType.UtilOil; break;
                            }
                            survey.Options.Add(k);
                        }
                        m.Survey = survey;
                        break;

                    case ProfileItem.TallAdapter:
                        menuItem = getUIvalues(idx);
                        var tall = new TallAdapterMenu();
                        tall.OnMenu = menuItem.OnMenu;
                        // TallAdapter uses its own enum.
                        tall.DefaultSetting = (TallAdapter)menuItem.preset;
                        tall.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            tall.Options.Add((TallAdapter)menuItem.items[j]);
                        }
                        m.TallAdapter = tall;
                        break;

                    case ProfileItem.MarkerLocate:
                        // MarkerLocate is a select menu, so the default-enabled list is fetched
                        // too.
                        menuItem = getUIvalues(idx, true);
                        var fnd = new MarkerMenu();
                        fnd.OnMenu = menuItem.OnMenu;
                        fnd.DefaultSetting = (Marker)menuItem.preset;
                        fnd.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            fnd.Options.Add((Marker)menuItem.items[j]);
                        }
                        fnd.DefaultEnableds.Clear();
                        for (int j = 0; j < menuItem.selectItems.Count; j++)
                        {
                            // The default-enabled markers use the same Marker enum as the options.
                            fnd.DefaultEnableds.Add((Marker)menuItem.selectItems[j]);
                        }
                        m.Marker = fnd;
                        break;

                    case ProfileItem.TiltLog:
                        menuItem = getUIvalues(idx);
                        var tilt = new TiltMenu();
                        tilt.OnMenu = menuItem.OnMenu;
                        // TiltLog goes out as the Tilt message.
                        tilt.DefaultSetting = (Tilt)menuItem.preset;
                        tilt.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            tilt.Options.Add((Tilt)menuItem.items[j]);
                        }
                        m.Tilt = tilt;
                        break;

                    case ProfileItem.AutoLogFeatures:
                        menuItem = getUIvalues(idx);
                        var auto = new AutoFeaturesMenu();
                        auto.OnMenu = menuItem.OnMenu;
                        // AutoLogFeatures uses the AutoFeatures enum.
                        auto.DefaultSetting = (AutoFeatures)menuItem.preset;
                        auto.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            auto.Options.Add((AutoFeatures)menuItem.items[j]);
                        }
                        m.AutoFeatures = auto;
                        break;

                    case ProfileItem.DmFrequencies:
                        menuItem = getUIvalues(idx);
                        var dFrq = new DMFrequencyMenu();
                        dFrq.OnMenu = menuItem.OnMenu;
                        // DmFrequencies goes out as DmFrequency.
                        dFrq.DefaultSetting = (DMFrequency)menuItem.preset;
                        dFrq.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            dFrq.Options.Add((DMFrequency)menuItem.items[j]);
                        }
                        m.DmFrequency = dFrq;
                        break;

                    case ProfileItem.DmSimultaneousInfo:
                        menuItem = getUIvalues(idx);
                        var dSim = new DMSimultaneousMenu();
                        dSim.OnMenu = menuItem.OnMenu;
                        // DmSimultaneousInfo goes out as DmSimultaneous.
                        dSim.DefaultSetting = (DMSimultaneous)menuItem.preset;
                        dSim.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            dSim.Options.Add((DMSimultaneous)menuItem.items[j]);
                        }
                        m.DmSimultaneous = dSim;
                        break;

                    case ProfileItem.DmCurrentLive:
                        menuItem = getUIvalues(idx);
                        var dCurr = new DMCurrentMenu();
                        dCurr.OnMenu = menuItem.OnMenu;
                        // DmCurrentLive goes out as DmCurrent.
                        dCurr.DefaultSetting = (DMCurrent)menuItem.preset;
                        dCurr.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            dCurr.Options.Add((DMCurrent)menuItem.items[j]);
                        }
                        m.DmCurrent = dCurr;
                        break;

                    case ProfileItem.DmCurrentWarning:
                        menuItem = getUIvalues(idx);
                        var dWrn = new DMWarningMenu();
                        dWrn.OnMenu = menuItem.OnMenu;
                        // DmCurrentWarning goes out as DmWarning.
                        dWrn.DefaultSetting = (DMWarning)menuItem.preset;
                        dWrn.Options.Clear();
                        for (int j = 0; j < menuItem.items.Count; j++)
                        {
                            dWrn.Options.Add((DMWarning)menuItem.items[j]);
                        }
                        m.DmWarning = dWrn;
                        break;

                    case ProfileItem.LogFeature:
                        menuItem = getUIvalues(idx);
                        // Menus without options send only their shown flag as a boolean.
                        m.LogFeature = menuItem.OnMenu;
                        break;

                    case ProfileItem.WalkBack:
                        menuItem = getUIvalues(idx);
                        // WalkBack is sent as the Walkback boolean.
                        m.Walkback = menuItem.OnMenu;
                        break;

                    case ProfileItem.PipeDiameter:
                        menuItem = getUIvalues(idx);
                        m.PipeDiameter = menuItem.OnMenu;
                        break;

                    case ProfileItem.FrequencyMenu:
                        menuItem = getUIvalues(idx);
                        // FrequencyMenu is sent as the Frequency boolean.
                        m.Frequency = menuItem.OnMenu;
                        break;

                    case ProfileItem.SatelliteInfo:
                        menuItem = getUIvalues(idx);
                        m.SatelliteInfo = menuItem.OnMenu;
                        break;

                    case ProfileItem.BluetoothPairing:
                        menuItem = getUIvalues(idx);
                        m.BluetoothPairing = menuItem.OnMenu;
                        break;

                    case ProfileItem.txLink:
                        menuItem = getUIvalues(idx);
                        m.TxLink = menuItem.OnMenu;
                        break;

                    case ProfileItem.txControl:
                        menuItem = getUIvalues(idx);
                        m.TxControl = menuItem.OnMenu;
                        break;

                    case ProfileItem.Diagnostics:
                        menuItem = getUIvalues(idx);
                        m.Diagnostics = menuItem.OnMenu;
                        break;

                    case ProfileItem.PitchAndRoll:
                        menuItem = getUIvalues(idx);
                        // PitchAndRoll is sent as the PitchRoll boolean.
                        m.PitchRoll = menuItem.OnMenu;
                        break;

                    case ProfileItem.DiscreteFourierTransform:
                        menuItem = getUIvalues(idx);
                        // DiscreteFourierTransform is sent as the Dft boolean.
                        m.Dft = menuItem.OnMenu;
                        break;

                    case ProfileItem.MarkerDiagnostics:
                        menuItem = getUIvalues(idx);
                        // MarkerDiagnostics is sent as the MlDiagnostics boolean.
                        m.MlDiagnostics = menuItem.OnMenu;
                        break;
                    case ProfileItem.GpsDeviation:
                        menuItem = getUIvalues(idx);
                        m.GpsDeviation = menuItem.OnMenu;
                        break;
                    case ProfileItem.SurveyView:
                        menuItem = getUIvalues(idx);
                        m.SurveyView = menuItem.OnMenu;
                        break;
                }
            }
            // The message carries only the menus that were in this variant's list.
            pb.Menu = m;
            return pb;
        }

        /// <summary>
        /// Applies an Mloc3Menu wrapper: the menu rows through FromPB, then the lockout state
        /// through SetLockStatus.
        /// </summary>
        public void SetPB(Mloc3Menu cfg)
        {
            FromPB(cfg.MenuConfig);
            SetLockStatus(cfg.Lockout);
        }
        /// <summary>
        /// The reverse of SetPB: pairs ToPB's message with the current lockout state from
        /// GetLockStatus.
        /// </summary>
        public Mloc3Menu GetPB()
        {
            return new Mloc3Menu
            {
                MenuConfig = ToPB(),
                Lockout = GetLockStatus(),
            };
        }
        #endregion
    }
}
