namespace dorriFen
{
    /// <summary>
    /// Lengths are logged in metres and exported in the distance unit the user chose, which the
    /// settings keep (distanceUnits).
    /// </summary>
    public static class Displacement
    {
        /// <summary>
        /// Number formats of exported lengths: the table columns, and the TRL track coordinates.
        /// </summary>
        public const string exportResolution = "F2";
        public const string exportTrlResolution = "F3";

        private static DatalogDistanceUnits Units
        {
            get { return (DatalogDistanceUnits)Properties.Settings.Default.distanceUnits; }
        }

        public static float convertLength(float metres)
        {
            return convertLength(metres, Units);
        }

        public static float convertLength(float metres, DatalogDistanceUnits units)
        {
            return (float)convertLength((double)metres, units);
        }

        public static double convertLength(double metres)
        {
            return convertLength(metres, Units);
        }

        /// <summary>
        /// A foot is 0.3048 m and a US survey foot 1200/3937 m; metres and otherEPSG stay as they
        /// are.
        /// </summary>
        private static double convertLength(double metres, DatalogDistanceUnits units)
        {
            switch (units)
            {
                case DatalogDistanceUnits.ukFeet:
                    return metres / 0.3048;
                case DatalogDistanceUnits.usFeet:
                    return metres * 3937 / 1200;
            }
            return metres;
        }

        public static string getLengthUnitsStr()
        {
            switch (Units)
            {
                case DatalogDistanceUnits.ukFeet:
                    return "ft";
                case DatalogDistanceUnits.usFeet:
                    return "US ft";
            }
            return "m";
        }
    }
}
