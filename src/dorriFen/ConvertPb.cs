/*
 * Translates the locator's own enumeration values into the matching protobuf-generated
 * enumerations, with one static switch method per enum pair. The methods share no state, so they
 * can be called in any order. Any input without a case, including an integer cast to the enum,
 * falls through to the target's Unknown member, so every method returns a defined target value.
 */
using MyLocator3;
using ProtoBuf.gen;
namespace dorriFen
{
    static class ConvertPb
    {
        /// <summary>
        /// Maps each listed utility to its UtilType counterpart. The switch has no default, so an
        /// unlisted value reaches the final return and yields UtilUnknown.
        /// </summary>
        public static UtilType utilityToUtilType(logFiles_utility_e utility)
        {
            switch (utility)
            {
                case logFiles_utility_e.Electric:
                    return UtilType.UtilElectric;

                case logFiles_utility_e.Gas:
                    return UtilType.UtilGas;

                case logFiles_utility_e.Communications:
                    return UtilType.UtilCommunications;

                case logFiles_utility_e.Potable_Water:
                    return UtilType.UtilPotableWater;

                // Reclaimed_Water maps to UtilReclaimWater, which does not spell the name the same
                // way as the source member.
                case logFiles_utility_e.Reclaimed_Water:
                    return UtilType.UtilReclaimWater;

                case logFiles_utility_e.Sewer:
                    return UtilType.UtilSewer;

                case logFiles_utility_e.Temporary_Survey:
                    return UtilType.UtilTempSurvey;

                // Proposed_Excavation maps to the target's abbreviated member
                // UtilProposedExcavatn.
                case logFiles_utility_e.Proposed_Excavation:
                    return UtilType.UtilProposedExcavatn;

                case logFiles_utility_e.Oil:
                    return UtilType.UtilOil;
            }

            return UtilType.UtilUnknown;
        }

        /// <summary>
        /// Converts the locate view to the protobuf LocateView. Each of the fifteen listed views
        /// has its own target member, and any other value becomes ViewUnknown.
        /// </summary>
        public static PbLog.LocateView locateViewToPb(locateView_e locateView)
        {
            switch (locateView)
            {
                case locateView_e.VECTOR:
                    return PbLog.LocateView.ViewVector;

                case locateView_e.TRANSGRAPH:
                    return PbLog.LocateView.ViewTransGraph;

                case locateView_e.PLANVIEW:
                    return PbLog.LocateView.ViewPlan;

                case locateView_e.CLASSIC:
                    return PbLog.LocateView.ViewClassic;

                case locateView_e.SONDE:
                    return PbLog.LocateView.ViewSonde;

                // The two 9800 views map to separate targets: LR9800 to View9800LeftRight and
                // BAR9800 to View9800BarGraph.
                case locateView_e.LR9800:
                    return PbLog.LocateView.View9800LeftRight;

                case locateView_e.BAR9800:
                    return PbLog.LocateView.View9800BarGraph;

                case locateView_e.A_FRAME:
                    return PbLog.LocateView.ViewAFrame;

                case locateView_e.STETHOSCOPE:
                    return PbLog.LocateView.ViewStethoscope;

                case locateView_e.ML_DUAL:
                    return PbLog.LocateView.ViewMlDual;

                case locateView_e.ML_DEDICATED:
                    return PbLog.LocateView.ViewMlDedicated;

                // DEFECT_MAPPER maps to the shortened ViewDm, and CLASSIC_PRO_5000 below maps to
                // ViewClassicProOn5000.
                case locateView_e.DEFECT_MAPPER:
                    return PbLog.LocateView.ViewDm;

                case locateView_e.CLASSIC_PRO_5000:
                    return PbLog.LocateView.ViewClassicProOn5000;

                case locateView_e.CLAMP:
                    return PbLog.LocateView.ViewClamp;

                case locateView_e.VECTORBAR:
                    return PbLog.LocateView.ViewVectorbar;
            }

            return PbLog.LocateView.ViewUnknown;
        }

        /// <summary>
        /// Converts the bar graph mode. NONE is a listed mode mapped to BargraphNone, which stays
        /// distinct from BargraphUnknown; only unlisted inputs produce BargraphUnknown.
        /// </summary>
        public static PbLog.BargraphMode barGraphModeToPb(barGraphMode_e barGraphMode)
        {
            switch (barGraphMode)
            {
                case barGraphMode_e.PEAK:
                    return PbLog.BargraphMode.BargraphPeak;

                case barGraphMode_e.PEAK_ARROWS:
                    return PbLog.BargraphMode.BargraphPeakArrows;

                case barGraphMode_e.NULL:
                    return PbLog.BargraphMode.BargraphNull;

                // BROAD has no target of the same name and maps to BargraphPeakWide.
                case barGraphMode_e.BROAD:
                    return PbLog.BargraphMode.BargraphPeakWide;

                case barGraphMode_e.DELTA_NULL:
                    return PbLog.BargraphMode.BargraphDeltaNull;

                case barGraphMode_e.OMNI_PEAK:
                    return PbLog.BargraphMode.BargraphOmniPeak;

                case barGraphMode_e.OMNI_PEAK_WIDE:
                    return PbLog.BargraphMode.BargraphOmniPeakWide;

                // The 9800 modes are renamed: LR9800 becomes Bargraph9800LrAuto and PEAK9800
                // becomes Bargraph9800LrManual.
                case barGraphMode_e.LR9800:
                    return PbLog.BargraphMode.Bargraph9800LrAuto;

                case barGraphMode_e.PEAK9800:
                    return PbLog.BargraphMode.Bargraph9800LrManual;

                case barGraphMode_e.NONE:
                    return PbLog.BargraphMode.BargraphNone;
            }

            return PbLog.BargraphMode.BargraphUnknown;
        }

        /// <summary>
        /// Only LINE and SONDE have targets, so every other locate target value yields
        /// TargetUnknown.
        /// </summary>
        public static PbLog.LocateTarget locateTargetToPb(locateTarget_e locateTarget)
        {
            switch (locateTarget)
            {
                case locateTarget_e.LINE:
                    return PbLog.LocateTarget.TargetLine;

                case locateTarget_e.SONDE:
                    return PbLog.LocateTarget.TargetSonde;
            }

            return PbLog.LocateTarget.TargetUnknown;
        }

        /// <summary>
        /// Converts the detector mode. NOT_SET is listed but only breaks out of the switch, so it
        /// gets the same DetectorModeUnknown as values with no case.
        /// </summary>
        public static PbLog.DetectorMode detectorModeToPb(detectorMode_e detectorMode)
        {
            switch (detectorMode)
            {
                case detectorMode_e.POWER:
                    return PbLog.DetectorMode.DetectorModePower;

                case detectorMode_e.RADIO:
                    return PbLog.DetectorMode.DetectorModeRadio;

                case detectorMode_e.ACTIVE:
                    return PbLog.DetectorMode.DetectorModeActive;

                case detectorMode_e.NOT_SET:
                break;
            }

            return PbLog.DetectorMode.DetectorModeUnknown;
        }

        /// <summary>
        /// Converts the filter bandwidth. WIDE, MEDIUM and NARROW map to members of matching name.
        /// </summary>
        public static PbLog.FilterBandwidth filterBandwidthToPb(filterBandwidth_e bandwidth)
        {
            switch (bandwidth)
            {
                case filterBandwidth_e.WIDE:
                    return PbLog.FilterBandwidth.BandwidthWide;

                case filterBandwidth_e.MEDIUM:
                    return PbLog.FilterBandwidth.BandwidthMedium;

                case filterBandwidth_e.NARROW:
                    return PbLog.FilterBandwidth.BandwidthNarrow;

                // WIDE_PLUS maps to BandwidthExtraWide.
                case filterBandwidth_e.WIDE_PLUS:
                    return PbLog.FilterBandwidth.BandwidthExtraWide;
            }

            return PbLog.FilterBandwidth.BandwidthUnknown;
        }

        /// <summary>
        /// Converts the direction method. NONE has its own target, DirectionMethodNone, separate
        /// from the Unknown fallback.
        /// </summary>
        public static PbLog.DirectionMethod directionMethodToPb(directionMethod_e directionMethod)
        {
            switch (directionMethod)
            {
                case directionMethod_e.NONE:
                    return PbLog.DirectionMethod.DirectionMethodNone;

                case directionMethod_e.SD1:
                    return PbLog.DirectionMethod.DirectionMethodSd1;

                case directionMethod_e.SD2:
                    return PbLog.DirectionMethod.DirectionMethodSd2;

                case directionMethod_e.SiS:
                    return PbLog.DirectionMethod.DirectionMethodSis;

                // FF8K maps to DirectionMethod8kff, with the digit moved to the front in the
                // target name.
                case directionMethod_e.FF8K:
                    return PbLog.DirectionMethod.DirectionMethod8kff;

                case directionMethod_e.LFFF:
                    return PbLog.DirectionMethod.DirectionMethodLfff;
            }

            return PbLog.DirectionMethod.DirectionMethodUnknown;
        }

        /// <summary>
        /// Converts the angle compensation type, mapping OFF, FIXED and DYNAMIC one-to-one and any
        /// other value to AngleCompUnknown.
        /// </summary>
        public static PbLog.AngleCompType angleCompensationToPb(locateAngleCompType_e angleCompensation)
        {
            switch (angleCompensation)
            {
                case locateAngleCompType_e.OFF:
                    return PbLog.AngleCompType.AngleCompOff;

                case locateAngleCompType_e.FIXED:
                    return PbLog.AngleCompType.AngleCompFixed;

                case locateAngleCompType_e.DYNAMIC:
                    return PbLog.AngleCompType.AngleCompDynamic;
            }

            return PbLog.AngleCompType.AngleCompUnknown;
        }

        /// <summary>
        /// Converts the direction. UNKNOWN is listed but only breaks, so it reaches the same
        /// DirectionUnknown return as values with no case.
        /// </summary>
        public static PbLog.Direction directionToPb(direction_e direction)
        {
            switch (direction)
            {
                case direction_e.FORWARD:
                    return PbLog.Direction.DirectionForwards;

                case direction_e.BACKWARD:
                    return PbLog.Direction.DirectionBackwards;

                case direction_e.UNKNOWN:
                break;
            }

            return PbLog.Direction.DirectionUnknown;
        }

        /// <summary>
        /// Maps the GPS source. INTERNAL and BLUETOOTH are the only values with targets; anything
        /// else gives GpsSourceUnknown.
        /// </summary>
        public static PbLog.GpsSource gpsSourceToPb(gps_source_e gpsSource)
        {
            switch (gpsSource)
            {
                case gps_source_e.INTERNAL:
                    return PbLog.GpsSource.GpsSourceInternal;

                case gps_source_e.BLUETOOTH:
                    return PbLog.GpsSource.GpsSourceBluetooth;
            }

            return PbLog.GpsSource.GpsSourceUnknown;
        }

        /// <summary>
        /// Converts the GPS fix indicator to GpsFix, which, unlike most targets here, is named
        /// without a PbLog prefix. NO_GPS_FIX maps to GpsFixNone, distinct from the GpsFixUnknown
        /// fallback.
        /// </summary>
        public static GpsFix gpsFixToPb(gps_fixIndicator_e fix)
        {
            switch (fix)
            {
                case gps_fixIndicator_e.NO_GPS_FIX:
                    return GpsFix.GpsFixNone;

                case gps_fixIndicator_e.GPS_SPS_VALID:
                    return GpsFix.GpsFixGpsSpsValid;

                case gps_fixIndicator_e.DGPS_SPS_VALID:
                    return GpsFix.GpsFixDgpsSpsValid;

                case gps_fixIndicator_e.GPS_PPS_VALID:
                    return GpsFix.GpsFixGpsPpsValid;

                // RTK maps to GpsFixRtk and RTK_FLOAT maps to GpsFixFloatRtk, so the word order
                // differs between the two enums.
                case gps_fixIndicator_e.RTK:
                    return GpsFix.GpsFixRtk;

                case gps_fixIndicator_e.RTK_FLOAT:
                    return GpsFix.GpsFixFloatRtk;

                // DEAD_RECKONING_VALID maps to GpsFixEstimatedDeadReckoning, not to a member of
                // matching name.
                case gps_fixIndicator_e.DEAD_RECKONING_VALID:
                    return GpsFix.GpsFixEstimatedDeadReckoning;

                case gps_fixIndicator_e.MANUAL_INPUT:
                    return GpsFix.GpsFixManualInput;

                case gps_fixIndicator_e.SIMULATOR:
                    return GpsFix.GpsFixSimulator;
            }

            return GpsFix.GpsFixUnknown;
        }

        /// <summary>
        /// Converts the GPS mode. NO_FIX maps to GpsModeNoFix, so GpsModeUnknown comes only from
        /// values that are absent from the switch.
        /// </summary>
        public static PbLog.GpsMode gpsModeToPb(gps_mode_e mode)
        {
            switch (mode)
            {
                case gps_mode_e.AUTONOMOUS:
                    return PbLog.GpsMode.GpsModeAutonomous;

                case gps_mode_e.DIFFERENTIAL:
                    return PbLog.GpsMode.GpsModeDifferential;

                case gps_mode_e.ESTIMATED_DEAD_RECKONING:
                    return PbLog.GpsMode.GpsModeEstimatedDeadReckoning;

                case gps_mode_e.MANUAL_INPUT:
                    return PbLog.GpsMode.GpsModeManualInput;

                case gps_mode_e.SIMULATOR:
                    return PbLog.GpsMode.GpsModeSimulator;

                case gps_mode_e.NO_FIX:
                    return PbLog.GpsMode.GpsModeNoFix;

                // FLOAT_RTK maps to GpsModeFloatRtk, with the same word order as the source,
                // unlike the fix indicator conversion above.
                case gps_mode_e.FLOAT_RTK:
                    return PbLog.GpsMode.GpsModeFloatRtk;

                case gps_mode_e.PRECISE:
                    return PbLog.GpsMode.GpsModePrecise;

                case gps_mode_e.RTK:
                    return PbLog.GpsMode.GpsModeRtk;
            }

            return PbLog.GpsMode.GpsModeUnknown;
        }

        /// <summary>
        /// Converts the fix dimension. GPS_FIXD_NOT_AVAILABLE has its own target, separate from
        /// GpsFixdUnknown.
        /// </summary>
        public static PbLog.GpsFixD gpsFixDimensionToPb(gps_fixD_e fixDimension)
        {
            switch (fixDimension)
            {
                case gps_fixD_e.GPS_FIXD_NOT_AVAILABLE:
                    return PbLog.GpsFixD.GpsFixdNotAvailable;

                case gps_fixD_e.GPS_FIXD_2D:
                    return PbLog.GpsFixD.GpsFixd2d;

                case gps_fixD_e.GPS_FIXD_3D:
                    return PbLog.GpsFixD.GpsFixd3d;
            }

            return PbLog.GpsFixD.GpsFixdUnknown;
        }

        /// <summary>
        /// Converts the marker mode. Marker_Off maps to MarkerModeOff rather than to the Unknown
        /// fallback.
        /// </summary>
        public static PbML.Ml.MarkerMode markerModeToPb(markerMode_e markerMode)
        {
            switch (markerMode)
            {
                case markerMode_e.Marker_Off:
                    return PbML.Ml.MarkerMode.MarkerModeOff;

                case markerMode_e.Dual:
                    return PbML.Ml.MarkerMode.MarkerModeDual;

                case markerMode_e.Dedicated:
                    return PbML.Ml.MarkerMode.MarkerModeDedicated;
            }

            return PbML.Ml.MarkerMode.MarkerModeUnknown;
        }

        /// <summary>
        /// Converts the marker type; each of the eight listed types gets its own MarkerType member,
        /// and anything else gives MarkerTypeUnknown.
        /// </summary>
        public static PbML.Ml.MarkerType markerTypeToPb(markerType_e markerType)
        {
            switch (markerType)
            {
                case markerType_e.Power:
                    return PbML.Ml.MarkerType.MarkerTypePower;

                case markerType_e.Water:
                    return PbML.Ml.MarkerType.MarkerTypeWater;

                case markerType_e.Sewage:
                    return PbML.Ml.MarkerType.MarkerTypeSewage;

                case markerType_e.Telecoms:
                    return PbML.Ml.MarkerType.MarkerTypeTelecoms;

                case markerType_e.Gas:
                    return PbML.Ml.MarkerType.MarkerTypeGas;

                case markerType_e.CATV:
                    return PbML.Ml.MarkerType.MarkerTypeCatv;

                case markerType_e.Non_Potable:
                    return PbML.Ml.MarkerType.MarkerTypeNonPotable;

                case markerType_e.Power_Europe:
                    return PbML.Ml.MarkerType.MarkerTypePowerEurope;
            }

            return PbML.Ml.MarkerType.MarkerTypeUnknown;
        }

        /// <summary>
        /// Converts the defect mapper frequency. The four listed frequencies map one-to-one, and
        /// any other value gives DmFrequencyUnknown.
        /// </summary>
        public static PbDM.Dm.Frequency dmFrequencyToPb(dmFrequency_e dmFrequency)
        {
            switch (dmFrequency)
            {
                case dmFrequency_e.DM_FREQUENCY_3_6_HZ:
                    return PbDM.Dm.Frequency.DmFrequency36Hz;

                case dmFrequency_e.DM_FREQUENCY_4_8_HZ:
                    return PbDM.Dm.Frequency.DmFrequency48Hz;

                case dmFrequency_e.DM_FREQUENCY_3_HZ:
                    return PbDM.Dm.Frequency.DmFrequency3Hz;

                case dmFrequency_e.DM_FREQUENCY_4_HZ:
                    return PbDM.Dm.Frequency.DmFrequency4Hz;
            }

            return PbDM.Dm.Frequency.DmFrequencyUnknown;
        }

        /// <summary>
        /// Collapses the log record kinds into header log types. Every versioned form of a record
        /// maps to one shared type; for example, LOCATE_V1 through LOCATE_V4 and LOCATE all give
        /// LogVloc3LocateMk2. The result therefore does not carry the record version.
        /// </summary>
        public static PbHeader.LogType logTypeToPb(logFiles_record_e logType)
        {
            switch (logType)
            {
                case logFiles_record_e.LOCATE_V1:
                case logFiles_record_e.LOCATE_V2:
                case logFiles_record_e.LOCATE_V3:
                case logFiles_record_e.LOCATE_V4:
                case logFiles_record_e.LOCATE:
                    return PbHeader.LogType.LogVloc3LocateMk2;

                case logFiles_record_e.SELFTEST_V1:
                case logFiles_record_e.SELFTEST_V2:
                case logFiles_record_e.SELFTEST:
                    return PbHeader.LogType.LogVloc3SelfTest;

                case logFiles_record_e.A_FRAME_V1:
                case logFiles_record_e.A_FRAME:
                    return PbHeader.LogType.LogVloc3AFrame;

                case logFiles_record_e.MARKER_V1:
                case logFiles_record_e.MARKER:
                    return PbHeader.LogType.LogVloc3Ml;

                case logFiles_record_e.DEFECT_MAPPER_V1:
                case logFiles_record_e.DEFECT_MAPPER:
                    return PbHeader.LogType.LogVloc3Dm;

                // DELETED records get their own type, LogVloc3Delete, instead of falling through
                // to LogUnknown.
                case logFiles_record_e.DELETED:
                    return PbHeader.LogType.LogVloc3Delete;

                case logFiles_record_e.DFT:
                    return PbHeader.LogType.LogVloc3Dft;

                case logFiles_record_e.WALK_BACK:
                case logFiles_record_e.WALK_BACK_V1:
                    return PbHeader.LogType.LogVloc3WalkBack;

                case logFiles_record_e.FEATURE:
                    return PbHeader.LogType.LogVloc3Feature;

                // WARNINGS, GPS and USE records all become LogVloc3Change, so the header type
                // alone cannot tell them apart.
                case logFiles_record_e.WARNINGS:
                case logFiles_record_e.GPS:
                case logFiles_record_e.USE:
                    return PbHeader.LogType.LogVloc3Change;
            }

            return PbHeader.LogType.LogUnknown;
        }

        /// <summary>
        /// Converts the tilt logging setting. GPS_TILT_LOG_NEVER maps to TiltLogNever, so
        /// TiltLogUnknown comes only from unlisted values.
        /// </summary>
        public static PbLog2.Locate.TiltLog gpsTiltLogToPb(gps_tiltLog_e gpsTiltLog)
        {
            switch (gpsTiltLog)
            {
                case gps_tiltLog_e.GPS_TILT_LOG_IN_RTK:
                    return PbLog2.Locate.TiltLog.TiltLogRtk;

                case gps_tiltLog_e.GPS_TILT_LOG_IN_RTK_AND_FLOAT:
                    return PbLog2.Locate.TiltLog.TiltLogRtkAndFloat;

                case gps_tiltLog_e.GPS_TILT_LOG_ALWAYS:
                    return PbLog2.Locate.TiltLog.TiltLogAlways;

                case gps_tiltLog_e.GPS_TILT_LOG_NEVER:
                    return PbLog2.Locate.TiltLog.TiltLogNever;
            }

            return PbLog2.Locate.TiltLog.TiltLogUnknown;
        }

        /// <summary>
        /// Converts the locator variant. LocatorVariant.Unknown maps to VariantVloc3None, not to
        /// VariantUnknown; VariantUnknown is returned only for values with no case.
        /// </summary>
        public static Variant locatorVariantToPb(LocatorVariant variant)
        {
            switch (variant)
            {
                case LocatorVariant.Unknown:
                    return Variant.VariantVloc3None;

                case LocatorVariant.vLocPro3:
                    return Variant.VariantVloc3Pro;

                case LocatorVariant.vLocML3:
                    return Variant.VariantVloc3Ml;

                case LocatorVariant.vLocDM3:
                    return Variant.VariantVloc3Dm;

                case LocatorVariant.vLoc9800:
                    return Variant.VariantVloc39800;

                case LocatorVariant.vLoc5000:
                    return Variant.VariantVloc35000;

                case LocatorVariant.vLocCam:
                    return Variant.VariantVloc3Cam;

                case LocatorVariant.vLocRTKPro:
                    return Variant.VariantVloc3RtkPro;

                case LocatorVariant.vLoc3RTKML:
                    return Variant.VariantVloc3RtkMl;

                case LocatorVariant.vLoc3RTKDM:
                    return Variant.VariantVloc3RtkDm;

                case LocatorVariant.vLoc3RTK9800:
                    return Variant.VariantVloc3Rtk9800;

                case LocatorVariant.vLoc3RTK5000:
                    return Variant.VariantVloc3Rtk5000;

                case LocatorVariant.vLoc3XLF:
                    return Variant.VariantVloc3Xlf;

                case LocatorVariant.vLoc6000:
                    return Variant.VariantVloc36000;

                case LocatorVariant.vLoc3RTK6000:
                    return Variant.VariantVloc3Rtk6000;
            }

            return Variant.VariantUnknown;
        }

        /// <summary>
        /// Converts the accessory state. The listed ACCESSORY_UNKNOWN maps to
        /// AccessoryUnrecognised, while AccessoryUnknown is reserved for values outside the switch.
        /// </summary>
        public static PbLog2.Locate.Accessory locateAccessoryToPb(accessoryState_e accessory)
        {
            switch (accessory)
            {
                case accessoryState_e.ACCESSORY_NONE:
                    return PbLog2.Locate.Accessory.AccessoryNone;

                case accessoryState_e.ACCESSORY_ML:
                    return PbLog2.Locate.Accessory.AccessoryMl;

                case accessoryState_e.ACCESSORY_A_FRAME:
                    return PbLog2.Locate.Accessory.AccessoryAFrame;

                case accessoryState_e.ACCESSORY_STETHOSCOPE:
                    return PbLog2.Locate.Accessory.AccessoryStethoscope;

                case accessoryState_e.ACCESSORY_CLAMP:
                    return PbLog2.Locate.Accessory.AccessoryClamp;

                case accessoryState_e.ACCESSORY_VECTORBAR:
                    return PbLog2.Locate.Accessory.AccessoryVectorbar;

                case accessoryState_e.ACCESSORY_UNKNOWN:
                    return PbLog2.Locate.Accessory.AccessoryUnrecognised;
            }

            return PbLog2.Locate.Accessory.AccessoryUnknown;
        }

        /// <summary>
        /// Converts the attached adapter state. The four listed states map one-to-one, and anything
        /// else gives TaUnknown.
        /// </summary>
        public static PbLog2.Locate.TallAdapter tallAdapterToPb(tallAdapter_e tallAdapter)
        {
            switch (tallAdapter)
            {
                case tallAdapter_e.TA_NOT_ATTACHED:
                    return PbLog2.Locate.TallAdapter.TaNotAttached;

                case tallAdapter_e.TA_TALL_ATTACHED:
                    return PbLog2.Locate.TallAdapter.TaTallAttached;

                case tallAdapter_e.TA_SURVEY_ATTACHED:
                    return PbLog2.Locate.TallAdapter.TaSurveyAttached;

                case tallAdapter_e.TA_LONG_SURVEY_ATTACHED:
                    return PbLog2.Locate.TallAdapter.TaLongSurveyAttached;
            }

            return PbLog2.Locate.TallAdapter.TaUnknown;
        }

        /// <summary>
        /// Maps a log event to a change cause. Each of the six listed events gets its own Cause
        /// member, and any other event gives CauseUnknown.
        /// </summary>
        public static PbChange.Change.Cause eventToPbCause(logFiles_event_e ev)
        {
            switch (ev)
            {
                case logFiles_event_e.User_Power_On:
                    return PbChange.Change.Cause.CausePowerOn;

                case logFiles_event_e.User_Use_Change:
                    return PbChange.Change.Cause.CauseUseChange;

                case logFiles_event_e.User_Power_Off:
                    return PbChange.Change.Cause.CausePowerOff;

                case logFiles_event_e.Auto_Gps:
                    return PbChange.Change.Cause.CauseGps;

                case logFiles_event_e.Auto_Warning:
                    return PbChange.Change.Cause.CauseWarning;

                case logFiles_event_e.User_New_Survey:
                    return PbChange.Change.Cause.CauseNewSurvey;
            }

            return PbChange.Change.Cause.CauseUnknown;
        }
    }
}
