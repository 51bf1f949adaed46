/*
 * Builds a flat configuration image in a 589824-byte buffer prefilled with 0xff. Add appends one
 * record per config-page form: a target byte, three zero bytes, a four-byte little-endian length,
 * then the page data with trailing 0xff bytes trimmed. Length tracks the bytes written so far.
 */
using System;
using System.Windows.Controls;

namespace dorriFen
{
    public class ConfigImage
    {
        public byte[] MemoryImage;
        public int Length;

        private int index;

        public ConfigImage()
        {
            MemoryImage = new byte[589824];
            Length = 0;

            index = 0;
            for (int i = 0; i < MemoryImage.Length; i++)
            {
                MemoryImage[i] = 0xff;
            }
        }

        public bool Add(TabBase form)
        {
            bool returnValue = false;

            // Forms that are not config pages write nothing and return false.
            if (form.IsConfigPage)
            {
                int size = form.dataArray.Length;
                // Scans back past trailing 0xff bytes. For example, 10 bytes ending in three 0xff
                // stop at index 6, giving size 7, which is then padded to 8 so the length is even.
                do
                {
                    size--;
                } while ((size > 0) && (form.dataArray[size] == 0xff));

                size += 1;

                if ((size & 0x01) == 1)
                {
                    size += 1;
                }

                // Write target tag
                MemoryImage[index] = (byte)form.DownloadTarget;
                Array.Clear(MemoryImage, index + 1, 3);
                index += 4;

                // Write length of data
                MemoryImage[index++] = (byte)(size & 0x000000ff);
                MemoryImage[index++] = (byte)((size >> 8) & 0x000000ff);
                MemoryImage[index++] = (byte)((size >> 16) & 0x000000ff);
                MemoryImage[index++] = (byte)((size >> 24) & 0x000000ff);

                // Write data
                Array.Copy(form.dataArray, 0, MemoryImage, index, size);
                index += size;

                Length = index;

                returnValue = true;
            }

            return returnValue;
        }
    }
}
