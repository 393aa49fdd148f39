/*
 * Compresses and decompresses data with raw Deflate, the DeflateStream format without zip or gzip
 * headers, and serializes class objects with BinaryFormatter. CompressTypeToByteArray serializes
 * and then compresses, and DecompressByteArrayToType undoes both steps in reverse order. The
 * stream and string helpers route everything through byte arrays and use TordelorConvert's code
 * page 1252 mapping to carry compressed bytes inside strings. A string from Compress2String must
 * therefore reach Decompress2String(String) unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    public static class TordelorZip
    {
        #region Serializajtion
        public static Byte[] CompressTypeToByteArray<T>(T input) where T : class
        {
            return TordelorZip.CompressByteArray(TordelorZip.SerializeTypeToByteArray(input));
        }

        /// <summary>
        /// Returns null when the decompressed data deserializes to an object that is not a T,
        /// because of the as cast.
        /// </summary>
        public static T DecompressByteArrayToType<T>(Byte[] buffer) where T : class
        {
            return TordelorZip.DeserializeByteArrayToType<T>(TordelorZip.DecompressByteArray(buffer));
        }

        /// <summary>
        /// Reads the inflated data in 512-byte chunks until Read returns 0, so output of any size
        /// collects in uncompressedStream.
        /// </summary>
        public static Byte[] DecompressByteArray(Byte[] compressedByteArray)
        {
            MemoryStream memstream = new MemoryStream(compressedByteArray);
            DeflateStream deStream = new DeflateStream(memstream, CompressionMode.Decompress, true);
            MemoryStream uncompressedStream = new MemoryStream();
            byte[] tempBuffer = new byte[512];
            int bytesRead;
            while ((bytesRead = deStream.Read(tempBuffer, 0, tempBuffer.Length)) != 0)
            {
                uncompressedStream.Write(tempBuffer, 0, bytesRead);
            }
            deStream.Close();
            uncompressedStream.Position = 0;
            byte[] uncompressedByteArray = uncompressedStream.ToArray();
            uncompressedStream.Close();
            return uncompressedByteArray;
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Objekte nicht mehrmals verwerfen")]
        public static Byte[] CompressByteArray(Byte[] uncompressedByteArray)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                // leaveOpen keeps memStream usable after the DeflateStream is disposed; disposal
                // writes the final compressed block, so ToArray runs only after the inner using
                // ends.
                using (DeflateStream stream = new DeflateStream(memStream, CompressionMode.Compress, true))
                {
                    stream.Write(uncompressedByteArray, 0, uncompressedByteArray.Length);
                    stream.Flush();
                }
                return memStream.ToArray();
            }
        }

        public static T DeserializeStreamToType<T>(Stream stream) where T : class
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // The stream is read from its current position, and the as cast turns a type mismatch
            // into null.
            T result = formatter.Deserialize(stream) as T;
            return result;
        }

        public static T DeserializeByteArrayToType<T>(Byte[] stream) where T : class
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memstream = new MemoryStream(stream);
            T result = formatter.Deserialize(memstream) as T;
            memstream.Close();
            return result;
        }

        public static Byte[] SerializeTypeToByteArray<T>(T input) where T : class
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memstream = new MemoryStream();
            // The input's type must be marked serializable or BinaryFormatter throws.
            formatter.Serialize(memstream, input);
            Byte[] buffer = (memstream.ToArray());
            memstream.Close();
            return buffer;
        }
        #endregion

        #region Streams
        public static Stream ZipStreamWrite(Byte[] buffer)
        {
            Stream objStream = new MemoryStream();
            // Compressed output stays in objStream because leaveOpen is true; Close flushes the
            // last block before the stream is rewound for the caller.
            DeflateStream objZIPStream = new DeflateStream(objStream, CompressionMode.Compress, true);

            objZIPStream.Write(buffer, 0, buffer.Length);
            objZIPStream.Close();
            objStream.Position = 0;
            return objStream;
        }

        public static String Compress2String(String value)
        {
            // Text becomes 1252 bytes and is deflated, and the compressed bytes are mapped back to
            // a string one character per byte.
            return TordelorConvert.Stream2String(ZipStreamWrite(TordelorConvert.TextString2ByteArray(ref value)));
        }

        public static String Compress2String(Stream value)
        {
            value.Position = 0;
            return TordelorConvert.Stream2String(ZipStreamWrite(TordelorConvert.Stream2Bytes(value)));
        }

        public static Stream Compress2Stream(Stream value)
        {
            return ZipStreamWrite(TordelorConvert.Stream2Bytes(value));
        }

        public static Byte[] ZipStreamRead(Stream objStream)
        {
            // Rewinds before reading, so the whole stream is decompressed whatever its current
            // position.
            objStream.Position = 0;
            return DecompressByteArray(TordelorConvert.Stream2Bytes(objStream));
        }

        public static String Decompress2String(String value)
        {
            // Reverses Compress2String(String): the string is turned back into its compressed
            // bytes, inflated and decoded as code page 1252.
            Byte[] buffer = ZipStreamRead(TordelorConvert.String2Stream(value));
            return TordelorConvert.ByteArray2TextString(ref buffer);
        }

        public static String Decompress2String(Stream value)
        {
            Byte[] buffer = ZipStreamRead(value);
            return TordelorConvert.ByteArray2TextString(ref buffer);
        }

        public static Stream Decompress2Stream(Stream value)
        {
            return TordelorConvert.Bytes2Stream(ZipStreamRead(value));
        }
        #endregion
    }
}
