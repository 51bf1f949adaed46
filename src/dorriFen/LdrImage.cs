using System;
using System.Globalization;
using System.IO;

namespace dorriFen
{
    /// <summary>
    /// A locator firmware (.ldr) image held in memory for the Downloader. The text form has one
    /// hex byte per token ("0x" prefix optional); the binary form is the bytes themselves. The
    /// memory image is padded with 0xFF to whole 64-byte blocks, as the block writes send.
    /// </summary>
    public class LdrImage
    {
        public byte[] MemoryImage;
        public uint Length;

        public bool ReadBinary(BinaryReader reader, bool isCam)
        {
            try
            {
                byte[] data = reader.ReadBytes((int)reader.BaseStream.Length);
                return SetImage(data, data.Length);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ReadFromStream(StreamReader reader, bool isCam)
        {
            byte[] data = new byte[1024];
            int count = 0;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                foreach (string item in line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string token = item.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? item.Substring(2) : item;
                    byte value;
                    if (!byte.TryParse(token, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                        return false;
                    if (count == data.Length)
                        Array.Resize(ref data, data.Length * 2);
                    data[count++] = value;
                }
            }
            return SetImage(data, count);
        }

        private bool SetImage(byte[] data, int count)
        {
            if (count == 0)
                return false;
            MemoryImage = new byte[(count + 63) / 64 * 64];
            for (int i = count; i < MemoryImage.Length; i++)
                MemoryImage[i] = 0xff;
            Array.Copy(data, MemoryImage, count);
            Length = (uint)count;
            return true;
        }
    }
}
