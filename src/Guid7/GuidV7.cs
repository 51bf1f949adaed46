using System;
using System.Security.Cryptography;

namespace Guid7
{
    /// <summary>
    /// GuidV7 Implementation in C#
    /// for compile net framework4.x and using system.security C# Class Library for Generate Secure Random bytes[] 
    /// Cryptography/RandomNumberGenerator Class
    /// </summary>
    public static class GuidV7
    {
        /// <summary>
        /// Function to create Guid V7
        /// </summary>
        /// <returns></returns>
        public static byte[] NewGuid()
        {
            //1. Unix Epoch Time
            var epochTime = BitConverter.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            // The big-endian order puts the most significant time byte first, so the IDs sort by
            // creation time.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(epochTime);


            // byte array of guid
            byte[] guid = new byte[16];


            // copy epoch time to guid //Clearing unused 2 bytes
            Array.Copy(epochTime, 2, guid, 0, 6);


            // allocate byte array for other random value
            byte[] randomBytes = new byte[10];

            //2. using cryptography implementation because of generate secure random bytes array
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(randomBytes);
            }

            // copy random byte to guid
            Array.Copy(randomBytes, 0, guid, 6, 10);


            // allocate the bitwise operation for telling uuid version


            guid[6] &= (byte)0x0F;
            guid[6] |= (byte)0x70;

            // The top two bits of byte 8 are set to 10 for the variant, and the other 6 bits stay
            // random.
            guid[8] &= (byte)0x3F; // rfc 4122 defined
            guid[8] |= (byte)0x80; // rfc 4122 defined


            // The bytes are in big-endian field order; passing them to new Guid(byte[]) would
            // reorder the first three fields.
            return guid;
        }
    }
}
