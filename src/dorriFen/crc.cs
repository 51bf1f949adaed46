namespace dorriFen
{
    /// <summary>
    /// CRC-32 (polynomial 0xEDB88320) used to check configuration pages, firmware blocks and
    /// uploads against the CRC the locator computes. A seed of 0 starts a new CRC; passing a
    /// previous result continues it over more data.
    /// </summary>
    public class crc
    {
        private readonly uint[] table = new uint[256];

        public crc()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
        }

        /// <summary>Continues the CRC <paramref name="seed"/> over len bytes of buf from start.</summary>
        public uint update_crc(uint seed, byte[] buf, int len, int start)
        {
            uint c = seed ^ 0xffffffff;
            for (int n = start; n < start + len; n++)
                c = table[(c ^ buf[n]) & 0xff] ^ (c >> 8);
            return c ^ 0xffffffff;
        }
    }
}
