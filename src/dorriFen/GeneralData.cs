namespace dorriFen
{
    public static class GeneralData
    {
        /// <summary>
        /// The type the exports pass when they ask for a log's full header row.
        /// </summary>
        public const uint LOGTYPE = 0;
    }
}
