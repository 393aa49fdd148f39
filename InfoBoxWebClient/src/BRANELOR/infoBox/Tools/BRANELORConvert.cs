/*
 * Converts between streams, byte arrays and strings, using code page 1252 for text so that one
 * byte stays one character, plus a Base64 wrapping of UTF-16 text. Stream2String chains
 * Stream2Bytes and ByteArray2TextString, and String2Stream chains TextString2ByteArray with a new
 * MemoryStream. Every method wraps any failure in an InvalidOperationException that carries the
 * original as inner exception.
 */
using System;
using System.Data;
using System.IO;
using System.Text;

namespace BRANELOR.infoBox.Tools
{
internal class BRANELORConvert {

    //******************* Stream zu String + umgekehrt ********************
    public string Stream2String(Stream Wert) {
        try {
            byte[] Barr;
            Barr = Stream2Bytes(Wert);
            return ByteArray2TextString(ref Barr);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei Stream2String()!", exp);
        }
    }

    public byte[] Stream2Bytes(Stream Wert) {
        try {
            byte[] output = new Byte[Wert.Length];
            // Rewinds first, so the whole stream is read whatever its current position; the stream
            // must therefore be seekable and report a Length.
            Wert.Position = 0;
            Wert.Read(output, 0, output.Length);
            return output;
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei Stream2Bytes()!", exp);
        }
    }

    public Stream String2Stream(string Wert) {
        try {
            Stream stream = new MemoryStream();
            byte[] Barr = TextString2ByteArray(ref Wert);
            stream.Write(Barr, 0, Barr.Length);
            // Rewound so the caller reads the new MemoryStream from its start; the caller owns the
            // stream and disposes of it.
            stream.Position = 0;
            return stream;
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei String2Stream()!", exp);
        }
    }

    public Stream Bytes2Stream(byte[] Wert) {
        try {
            Stream stream = new MemoryStream();
            stream.Write(Wert, 0, Wert.Length);
            stream.Position = 0;
            return stream;
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei Bytes2Stream()!", exp);
        }
    }

    public string UTF16_UTF8(string strUTF16) {
        try {
            Encoding unicode = Encoding.Unicode;
            Byte[] bytesUTF16 = unicode.GetBytes(strUTF16);
            // Encoding.Unicode gives UTF-16 little-endian bytes without a byte order mark, and
            // Base64 turns them into text: "A" becomes bytes 41 00 and so "QQA=".
            return Convert.ToBase64String(bytesUTF16);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei UTF16_UTF8()!", exp);
        }
    }

    public string UTF8_UTF16(string strUTF8) {
        try {
            // Reverses UTF16_UTF8: "QQA=" decodes to 41 00 and back to "A"; input that is not
            // valid Base64 throws a FormatException, which is wrapped below.
            Byte[] bytesUTF16 = Convert.FromBase64String(strUTF8);
            Encoding unicode = Encoding.Unicode;
            return unicode.GetString(bytesUTF16);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei UTF8_UTF16()!", exp);
        }
    }

    public byte[] TextString2ByteArray(ref string str) {
        try {
            // Code page 1252, as the service uses it; it maps every byte to a character and back,
            // so packed and encrypted bytes survive as text. Other characters become substitutes.
            Encoding ascii = Encoding.GetEncoding(1252);
            return ascii.GetBytes(str);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei TextString2ByteArray()!", exp);
        }
    }

    public string ByteArray2TextString(ref byte[] Barr) {
        try {
            Encoding ascii = Encoding.GetEncoding(1252);
            return ascii.GetString(Barr);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei ByteArray2TextString()!", exp);
        }
    }
}
}
