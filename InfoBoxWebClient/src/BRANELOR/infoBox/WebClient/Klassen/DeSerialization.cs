using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace BRANELOR.infoBox.WebClient.Klassen
{
    /// <summary>
    /// Turns objects into a binary stream with BinaryFormatter; the object graph must be marked
    /// serializable.
    /// </summary>
    class DeSerialization
    {
        #region Public
        /// <summary>
        /// Generate generic Sream of an object
        /// </summary>
        /// <param name="Obj2Ser">Object for Serialization</param>
        /// <returns>result_Sream</returns>
        public System.IO.Stream Serialization(System.Object Obj2Ser)
        {
            try
            {
                // Only the starting capacity; the MemoryStream grows past 20000 bytes as needed.
                int bufferSize = 20000;                                                 //Buffersize
                System.IO.Stream result_Stream = new System.IO.MemoryStream(bufferSize);//prepare stream

                BinaryFormatter serializer = new BinaryFormatter();                     //prepare Serializer
                //Serialize of Obj2Ser into stream
                serializer.Serialize(result_Stream, Obj2Ser);

                // Rewinds to the start so the caller reads the serialized data from the first
                // byte.
                result_Stream.Seek(0, SeekOrigin.Begin);

                return result_Stream;
            }
            catch (System.Exception ex)
            {
                // Any serializer failure is rethrown as InvalidOperationException with the
                // original as inner exception.
                throw new System.InvalidOperationException("Fehler bei Serialization()!", ex);
            }
        } 
        #endregion
    }
}
