using System;
using System.IO;
using Guid7;
using MyLocator3;

namespace dorriFen.protobuf
{
    /// <summary>
    /// Packs protobuf messages: configuration pages for the locator, and the cloud server's
    /// requests and replies.
    /// A protobuf page starts with its config word (little-endian), in which a cleared bit 15
    /// marks protobuf and a cleared bit 14 marks a configured page, as flash bits are cleared;
    /// erased flash (0xFFFF) is neither. The message length follows in bytes 2 to 5, then the
    /// message itself.
    /// </summary>
    public static class ProtobufSerializer
    {
        private const ushort CFG_NOT_PROTOBUF = 0x8000;
        private const ushort CFG_NOT_CONFIGURED = 0x4000;
        private const int HeaderLength = 6;

        public static ushort GetConfigWord(byte[] data)
        {
            return (ushort)(data[0] | (data[1] << 8));
        }

        public static bool IsProtobufConfig(ushort configWord)
        {
            return (configWord & CFG_NOT_PROTOBUF) == 0;
        }

        public static bool IsConfigured(ushort configWord)
        {
            return (configWord & CFG_NOT_CONFIGURED) == 0;
        }

        /// <summary>The page's message, or null when the page holds none that reads.</summary>
        public static T ProtoConfigDeserialize<T>(byte[] data) where T : class
        {
            try
            {
                int length = BitConverter.ToInt32(data, 2);
                return ProtoBuf.Serializer.Deserialize<T>(new MemoryStream(data, HeaderLength, length));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Config word, length and message, ready to copy to the start of a page.</summary>
        public static byte[] ProtoConfigSerialize<T>(T config)
        {
            byte[] message = ProtoSerialize(config);
            byte[] page = new byte[HeaderLength + message.Length];
            ushort configWord = 0xFFFF & ~(CFG_NOT_PROTOBUF | CFG_NOT_CONFIGURED);
            page[0] = (byte)configWord;
            page[1] = (byte)(configWord >> 8);
            BitConverter.GetBytes(message.Length).CopyTo(page, 2);
            message.CopyTo(page, HeaderLength);
            return page;
        }

        /// <summary>A new identity for a page written by this program.</summary>
        public static ConfigIdent UpdateConfigHeader()
        {
            // The bytes are in big-endian field order, so they are written out as they stand.
            string hex = BitConverter.ToString(GuidV7.NewGuid()).Replace("-", "").ToLowerInvariant();
            return new ConfigIdent { Uuid = hex.Insert(20, "-").Insert(16, "-").Insert(12, "-").Insert(8, "-") };
        }

        public static byte[] ProtoSerialize<T>(T message)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, message);
                return stream.ToArray();
            }
        }

        public static T ProtoDeserialize<T>(byte[] data)
        {
            return ProtoBuf.Serializer.Deserialize<T>(new MemoryStream(data));
        }
    }
}
