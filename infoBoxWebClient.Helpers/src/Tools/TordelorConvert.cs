/*
 * Static helpers that turn text, bytes and memory streams into one another, using Windows code
 * page 1252 for text so that each character maps to exactly one byte and back. The crypt and zip
 * helpers carry binary data as strings through this mapping.
 */
using System;
using System.IO;
using System.Text;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    public static class TordelorConvert
    {
        #region Streams
        // zu Stream
        public static String Stream2String(Stream value)
        {
            byte[] data = TordelorConvert.Stream2Bytes(value);
            return TordelorConvert.ByteArray2TextString(ref data);
        }

        public static byte[] Stream2Bytes(Stream value)
        {
            // Reads from position 0 regardless of where the caller left the stream, which needs a
            // seekable stream with a known Length.
            byte[] data = new byte[value.Length];
            value.Position = 0;
            value.Read(data, 0, data.Length);

            return data;
        }

        public static Stream String2Stream(String value)
        {
            Stream data = new MemoryStream();
            byte[] bytes = TordelorConvert.TextString2ByteArray(ref value);
            data.Write(bytes, 0, bytes.Length);
            // Rewound so the caller can read the new stream from the start.
            data.Position = 0;

            return data;
        }

        public static Stream Bytes2Stream(Byte[] value)
        {
            Stream data = new MemoryStream();
            data.Write(value, 0, value.Length);
            data.Position = 0;

            return data;
        }
        #endregion

        #region Unicode UTF-8 zurück
        public static String Utf16ToUtf8(String strUtf16)
        {
            // Produces Base64 of the UTF-16 little-endian bytes of the text; Utf8ToUtf16 reverses
            // exactly that.
            byte[] byteHtml = Encoding.Unicode.GetBytes(strUtf16);
            return Convert.ToBase64String(byteHtml);
        }

        public static String Utf8ToUtf16(String strUtf8)
        {
            Byte[] byteHtml = Convert.FromBase64String(strUtf8);
            return Encoding.Unicode.GetString(byteHtml);
        }
        #endregion

        #region String zu Byte und rück
        public static byte[] TextString2ByteArray(ref String str)
        {
            // Characters outside code page 1252 are not preserved by this conversion, while bytes
            // taken from a 1252 string convert back one to one.
            return Encoding.GetEncoding(1252).GetBytes(str);
        }

        public static String ByteArray2TextString(ref byte[] byteArray)
        {
            return System.Text.Encoding.GetEncoding(1252).GetString(byteArray);
        }
        #endregion
    }
}
