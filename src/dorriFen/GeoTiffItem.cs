namespace dorriFen
{
    public static class GTI
    {
        /// <summary>
        /// One geoid model of the GeoTiff table. Its grid file is named
        /// country_agency_baseName.tif.
        /// </summary>
        public class GeoTiffItem
        {
            public string countryCode;
            public string agency;
            public string baseName;
            public string description;

            public GeoTiffItem()
            {
            }

            public GeoTiffItem(string country, string agency, string baseName, string description)
            {
                this.countryCode = country;
                this.agency = agency;
                this.baseName = baseName;
                this.description = description;
            }
        }
    }
}
