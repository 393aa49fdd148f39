namespace BRANELOR.infoBox.Tools
{
	using System;
	using System.IO;
	using System.IO.Compression;
	using System.Runtime.Serialization.Formatters.Binary;

	/// <summary>
	/// Diese Klasse bietet eine Schnittstelle um Dateien/Streams zu (de)komprimieren.
    /// Ausserdem sind Methoden enthalten, die ein Objekt/Stream in einen/in ein Objekt konvertieren.
	/// </summary>
    internal class BRANELORZip
	{
		/// <summary>
        /// Convertiert ein Typ nach ByteArray und komprimiert dieses Array
		/// </summary>
        /// <param name="input">Typ der komprimiert werden soll</param>
        public byte[] CompressTypeToByteArray<T>(T input) where T: class
        {
            byte[] rawArray = this.SerializeTypeToByteArray(input);
            return CompressByteArray(rawArray);
        }

        /// <summary>
        /// Dekomprimiert den übergebene Stream in den angegebenen Typ
        /// </summary>
        /// <typeparam name="T">Typ in den der übergebene Stream konvertiert werden soll</typeparam>
        /// <param name="buffer">Komprimierter Stream</param>
        public T DecompressByteArrayToType<T>(byte[] buffer) where T: class
        {
            byte[] decompressByteArray = DecompressByteArray(buffer);
            return this.DeserializeByteArrayToType<T>(decompressByteArray);
        }

        /// <summary>
        /// Dekomprimiert ein byte Array in ein Array
        /// </summary>
        /// <param name="compressedByteArray">Komprimiertes Array</param>
        /// <returns>Dekomprimiertes Array</returns>
        public byte[] DecompressByteArray(byte[] compressedByteArray)
        {
            MemoryStream baseStream = new MemoryStream(compressedByteArray);
            DeflateStream zipStream = new DeflateStream(baseStream, CompressionMode.Decompress, true);

            MemoryStream decompressedByteArrayStream = new MemoryStream();
            byte[] guffer = new byte[1024];
            int count;

            while ((count = zipStream.Read(guffer, 0, guffer.Length)) != 0)
            {
                decompressedByteArrayStream.Write(guffer, 0, count);
            }

            zipStream.Close();
            decompressedByteArrayStream.Position = 0;
            byte[] decompressByteArray = decompressedByteArrayStream.ToArray();
            decompressedByteArrayStream.Close();
            decompressedByteArrayStream.Dispose();
            zipStream.Close();
            zipStream.Dispose();

            return decompressByteArray;
        }

        /// <summary>
        /// komprimiert ein byte Array
        /// </summary>
        /// <param name="uncompressedByteArray">Array welcher komprimiert werden soll</param>
        /// <returns>kompromiertes byte Array</returns>
        public byte[] CompressByteArray(byte[] uncompressedByteArray)
        {
            MemoryStream baseStream = new MemoryStream();
            DeflateStream zipStream = new DeflateStream(baseStream, CompressionMode.Compress, true);
            zipStream.Write(uncompressedByteArray, 0, uncompressedByteArray.Length);
            zipStream.Flush();
            zipStream.Close();

            byte[] byteArray = baseStream.ToArray();

            baseStream.Close();
            baseStream.Dispose();

            return byteArray;
        }

        /// <summary>
        /// Deserialisiert einen Stream nach <typeparamref name="T"/>
        /// </summary>
        /// <typeparam name="T">Typ in den der Stream konvertiert werden soll</typeparam>
        /// <param name="stream">Datenpaket</param>
        /// <returns>Datenpaket</returns>
        public T DeserializeStreamToType<T>(Stream stream) where T: class
        {
            var formatter = new BinaryFormatter();
            T result = formatter.Deserialize(stream) as T;
            return result;
        }

        /// <summary>
        /// Deserialisiert ein byte Array nach <typeparamref name="T"/>
        /// </summary>
        /// <typeparam name="T">Typ in den das byte Array konvertiert werden soll</typeparam>
        /// <param name="stream">byte Array</param>
        /// <returns>konvertierter Typ</returns>
        public T DeserializeByteArrayToType<T>(byte[] stream) where T: class
        {
            var formatter = new BinaryFormatter();
            var byteArrayStream = new MemoryStream(stream);
            T result = formatter.Deserialize(byteArrayStream) as T;

            byteArrayStream.Close();
            byteArrayStream.Dispose();

            return result;
        }

        /// <summary>
        /// Serialisiert einen Typ in ein byte Array
        /// </summary>
        /// <typeparam name="T">Typ der in ein byte Array serialisiert wird</typeparam>
        /// <param name="input">zu serialisierendes Objekt</param>
        /// <returns>serialisiertes byte Array</returns>
        public byte[] SerializeTypeToByteArray<T>(T input) where T: class
        {
            var formatter = new BinaryFormatter();
            MemoryStream byteArrayStream = new System.IO.MemoryStream();
            formatter.Serialize(byteArrayStream, input);
            byte[] result = byteArrayStream.ToArray();
            byteArrayStream.Close();
            byteArrayStream.Dispose();

            return result;
        }

        // Datei (de)komprimierung
        readonly BRANELORConvert mConvert = new BRANELORConvert();

        private Stream ZipStreamWrite(byte[] buffer)
        {
            try
            {
                Stream mystream = new MemoryStream();
                DeflateStream zipstream = new DeflateStream(mystream, CompressionMode.Compress, true);
                zipstream.Write(buffer, 0, buffer.Length);
                zipstream.Close();
                mystream.Position = 0;
                return mystream;
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei ZipStreamWrite()!", myEx);
            }
        }

        public string Packen2String(string Value)
        {
            try
            {
                byte[] Buffer = mConvert.TextString2ByteArray(ref Value);
                return mConvert.Stream2String(this.ZipStreamWrite(Buffer));
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei Packen2String()!", myEx);
            }
        }

        public string Packen2String(Stream Value)
        {
            try
            {
                Value.Position = 0;
                return mConvert.Stream2String(this.ZipStreamWrite(mConvert.Stream2Bytes(Value)));
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei Packen2String()!", myEx);
            }
        }

        public Stream Packen2Stream(Stream Value)
        {
            try
            {
                return this.ZipStreamWrite(mConvert.Stream2Bytes(Value));
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei ZPackenip()!", myEx);
            }
        }

                private byte[] ZipStreamRead(Stream ObjStream)
        {
            try
            {
                ObjStream.Position = 0;
                return this.DecompressByteArray(mConvert.Stream2Bytes(ObjStream));
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei ZipStreamRead()!", myEx);
            }
        }

        public string EntPacken2String(string Value)
        {
            try
            {
                Stream stream = mConvert.String2Stream(Value);
                byte[] buf = this.ZipStreamRead(stream);
                return mConvert.ByteArray2TextString(ref buf);
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei EntPacken2String()!", myEx);
            }

        }

        public string EntPacken2String(Stream Value)
        {
            try
            {
                byte[] buf = this.ZipStreamRead(Value);
                return mConvert.ByteArray2TextString(ref buf);
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei EntPacken2String()!", myEx);
            }
        }

        public Stream EntPacken2Stream(Stream Value)
        {
            try
            {
                return mConvert.Bytes2Stream(this.ZipStreamRead(Value));
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei EntPacken2Stream()!", myEx);
            }
        }
    }
}
