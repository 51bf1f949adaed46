/*
 * Exception type with only a parameterless constructor, carrying no message or data.
 */
namespace dorriFen
{
    using System;

    class CdnOfflineException : Exception
    {
        public CdnOfflineException()
        {

        }

    }
}
