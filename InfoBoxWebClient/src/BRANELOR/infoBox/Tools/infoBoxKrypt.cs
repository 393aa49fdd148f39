/*
 * Wraps one RSACryptoServiceProvider key pair to encrypt data in pieces small enough for a single
 * RSA block, to decrypt those pieces back into one value, and to sign or verify data with SHA-1.
 * Encrypt splits a byte array, stream or string into pieces and encrypts each one with the public
 * parameters of mRSA through RSAEncrypt, returning one ciphertext per piece. The DeEncrypt
 * overloads decrypt each piece with the private parameters through RSADecrypt and join the results
 * in order. Keys come from a constructor, GenerateNewKeys, or the PublicKey and PrivateKey XML
 * properties, and every operation reads whatever key mRSA holds at call time. String forms pass
 * through mConvert in both directions, and string-array decryption reports progress through the
 * Status event.
 */
using System;
using System.Security.Cryptography;
using System.IO;

namespace BRANELOR.infoBox.Tools
{
    class infoBoxKrypt
    {
        /// <summary>
        /// Signature of the Status event; the string-array DeEncrypt raises it with
        /// "PROGRESS:Max=..." and "PROGRESS:Count=..." messages and both flags false.
        /// </summary>
        public delegate void Ereignis(string Meldung, bool Zeit, bool Display);
        public event Ereignis Status;

        /// <summary>
        /// Key length in bits, set at construction; it sizes every new provider and is used to
        /// derive the piece sizes in the two Encrypt overloads that split data.
        /// </summary>
        private int KeySize;

        private BRANELORConvert mConvert = new BRANELORConvert();

        /// <summary>
        /// Holds the current key pair; encrypt, decrypt, sign and verify calls all export their
        /// parameters from it at call time.
        /// </summary>
        private RSACryptoServiceProvider mRSA;

        public infoBoxKrypt()
        {
            // The default of 1024 bits gives 117-byte stream pieces and 58-character string pieces
            // in Encrypt.
            KeySize = 1024;
            mRSA = new RSACryptoServiceProvider(KeySize);
        }

        public infoBoxKrypt(int iKeySize)
        {
            KeySize = iKeySize;
            mRSA = new RSACryptoServiceProvider(KeySize);
        }

        /// <summary>
        /// Replaces mRSA with a fresh random key of KeySize bits; data encrypted or signed with the
        /// old key can only be decrypted or verified again if that key's XML was saved through
        /// PrivateKey first.
        /// </summary>
        public void GenerateNewKeys()
        {
            mRSA = null;
            mRSA = new RSACryptoServiceProvider(KeySize);
        }

        /// <summary>
        /// Verschlüsselt das Byte Array und liefert einen Stream Array zurück.
        /// </summary>
        /// <param name="Wert">Byte Array</param>
        /// <returns>Returns Stream[]</returns>
        public Stream[] Encrypt(byte[] Wert)
        {
            try
            {
                // An empty array yields null here, whereas the stream overload returns a
                // one-element array for empty input.
                if (Wert.Length == 0)
                    return null;

                // Copies the bytes into a MemoryStream so the stream overload does the splitting
                // and encryption.
                Stream s = new MemoryStream();

                s.Write(Wert, 0, Wert.Length);
                s.Flush();
                s.Position = 0;

                return Encrypt(s);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Encrypt()!",ex);
            }
        }

        /// <summary>
        /// Verschlüsselt den Stream und liefert einen Stream Array zurück.
        /// </summary>
        /// <param name="Wert">Stream</param>
        /// <returns>Returns Stream[]</returns>
        public Stream[] Encrypt(Stream Wert)
        {
            try
            {
                Stream[] sRet;

                // An empty stream comes back as the only element, unencrypted.
                if (Wert.Length == 0)
                {
                    sRet = new Stream[] { Wert };
                    return sRet;
                }

                // PKCS#1 v1.5 padding takes 11 of the key's bytes.
                int iMaxBytes = (KeySize / 8) - 11;

                long iLen = (Wert.Length);
                long iPanCount;

                if (iLen == 0) { iPanCount = 0; }
                else
                {
                    // Ceiling division: with KeySize 1024, iMaxBytes is 128 - 11 = 117, so a
                    // 300-byte stream gives 300 / 117 = 2 with remainder 66, hence 3 pieces of
                    // 117, 117 and 66 bytes.
                    iPanCount = (iLen / iMaxBytes);

                    if ((iLen % iMaxBytes) > 0)
                        iPanCount++;
                }

                // The postfix decrement sizes the array with the piece count and then leaves
                // iPanCount as the last index, which is why both loops run with <=.
                sRet = new Stream[iPanCount--];

                int iBase = 0;
                byte[] bData = new byte[iMaxBytes];

                for (int i = 0; i <= iPanCount; i++)
                {
                    iBase = (i * iMaxBytes);
                    // Seeks to each piece's offset, so the input must be seekable; the shared
                    // buffer is reused, and only iRead bytes are written, so the shorter last
                    // piece carries no leftover bytes.
                    Wert.Position = iBase;
                    int iRead = Wert.Read(bData, 0, bData.Length);

                    sRet[i] = new MemoryStream();
                    sRet[i].Write(bData, 0, iRead);
                }

                // The second pass encrypts each piece in place: it reads the piece back from
                // position 0, encrypts it with the public parameters, and truncates with
                // SetLength(0) before writing the ciphertext of one key length (128 bytes at 1024
                // bits), leaving the stream at its end; DeEncrypt rewinds before reading.
                for (int i = 0; i <= iPanCount; i++)
                {
                    bData = null;
                    bData = new byte[sRet[i].Length];

                    sRet[i].Position = 0;
                    sRet[i].Read(bData, 0, bData.Length);
                    bData = RSAEncrypt(bData, mRSA.ExportParameters(false), false);

                    sRet[i].SetLength(0);
                    sRet[i].Write(bData, 0, bData.Length);
                }

                return sRet;
            }

            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Encrypt()!", ex);
            }
        }

        /// <summary>
        /// Liefert ein String Array zurück
        /// </summary>
        /// <param name="Wert">String</param>
        /// <returns>Returns String[]</returns>
        public string[] Encrypt(string Wert)
        {
            try
            {
                string[] sRet;

                if (Wert.Length == 0)
                { sRet = new string[] { Wert }; }
                else
                {
                    // Pieces are measured in characters, not bytes: with KeySize 1024 this is 1024
                    // / 16 - 6 = 58, so a 130-character string gives 130 / 58 = 2 remainder 14,
                    // hence three pieces of 58, 58 and 14 characters.
                    int iMaxBytes = ((KeySize / 16) - 6);

                    int iLen = Wert.Length;
                    int iPanCount;

                    if (iLen == 0) { iPanCount = 0; }
                    else
                    {
                        iPanCount = (iLen / iMaxBytes);

                        if ((iLen % iMaxBytes) > 0)
                            iPanCount++;
                    }

                    sRet = new string[iPanCount--];

                    for (int i = 0; i <= iPanCount; i++)
                    {
                        // The last index takes the rest of the string with the one-argument
                        // Substring, because that piece may be shorter than iMaxBytes.
                        if (iPanCount == i)
                        {
                            sRet[i] = Wert.Substring((iMaxBytes * i));
                        }
                        else
                        {
                            sRet[i] = Wert.Substring((iMaxBytes * i), iMaxBytes);
                        }
                    }

                    // Each piece is turned into bytes by mConvert, encrypted with the public
                    // parameters, and turned back into text by mConvert, replacing the plain piece
                    // in the array; DeEncrypt(ref string) applies the same conversions in reverse.
                    for (int i = 0; i <= iPanCount; i++)
                    {
                        byte[] bEnt = mConvert.TextString2ByteArray(ref sRet[i]);

                        byte[] bVer = RSAEncrypt(bEnt, mRSA.ExportParameters(false), false);
                        sRet[i] = mConvert.ByteArray2TextString(ref bVer);
                    }
                }
                return sRet;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Encrypt()!",ex);
            }
        }

        public string PublicKey
        {
            // Exports only the public modulus and exponent as XML, which is enough for the side
            // that encrypts or verifies.
            get { return this.mRSA.ToXmlString(false); }
            set
            {
                try
                {
                    // An empty string leaves the current key untouched; any other value replaces
                    // the whole key in mRSA, so after importing public-only XML, DeEncrypt and
                    // Signatur, which export private parameters, cannot succeed.
                    if (value.Length != 0)
                        this.mRSA.FromXmlString(value);
                }
                catch (Exception ex)
                { throw new InvalidOperationException("Fehler bei PublicKey()!", ex); }
            }
        }

        public string PrivateKey
        {
            // Exports the full key including its private parameters as XML; the setter has no
            // empty-string guard, so FromXmlString receives every value.
            get { return this.mRSA.ToXmlString(true); }
            set
            {
                try { this.mRSA.FromXmlString(value); }
                catch (Exception ex)
                { throw new InvalidOperationException("Fehler bei PrivateKey()!", ex); }
            }
        }

        /// <summary>
        /// Entschlüsselt einen Stream Array und liefert einen einzigen Stream zurück
        /// </summary>
        /// <param name="Wert">Stream Array</param>
        /// <returns>Returns Stream</returns>
        public Stream DeEncrypt(Stream[] Wert)
        {
            try
            {
                Stream sRet = new MemoryStream();
                byte[] Ret;

                // Each element of the caller's array is replaced by its decrypted stream and then
                // copied in order into one result stream, which is rewound before it is returned.
                for (int i = 0; i < Wert.Length; i++)
                {
                    Wert[i] = DeEncrypt(ref Wert[i]);

                    Ret = null;
                    Ret = new byte[Wert[i].Length];

                    Wert[i].Read(Ret, 0, Ret.Length);
                    sRet.Write(Ret, 0, Ret.Length);
                    sRet.Flush();
                }

                sRet.Position = 0;
                return sRet;
            }
            catch (Exception ex)
            { throw new InvalidOperationException("Fehler bei DeEncryptStream()!", ex); }
        }

        /// <summary>
        /// Entschlüsselt einen Stream
        /// </summary>
        /// <param name="encryptedDataStream">Stream</param>
        public Stream DeEncrypt(ref Stream encryptedDataStream)
        {
            try
            {
                // A non-positive KeySize or an empty stream returns the same stream object without
                // decrypting.
                if (KeySize > 0)
                {
                    if (encryptedDataStream.Length > 0)
                    {
                        // The whole stream is treated as one RSA ciphertext block, so it must hold
                        // exactly one piece as produced by Encrypt(Stream).
                        byte[] bEnt = new byte[encryptedDataStream.Length];

                        encryptedDataStream.Position = 0;
                        encryptedDataStream.Read(bEnt, 0, bEnt.Length);
                        encryptedDataStream.Flush();

                        byte[] bVer = DeEncrypt(bEnt);

                        Stream sRet = new MemoryStream();
                        sRet.Write(bVer, 0, bVer.Length);
                        sRet.Flush();
                        sRet.Position = 0;

                        return sRet;
                    }
                    else return encryptedDataStream;
                }
                else return encryptedDataStream;
            }
            catch (Exception ex)
            { throw new InvalidOperationException("Fehler bei DeEncryptStream()!", ex); }
        }

        /// <summary>
        /// Entschlüsselt ein Byte Array
        /// </summary>
        /// <param name="encryptedData">Byte Array</param>
        public byte[] DeEncrypt(byte[] encryptedData)
        {
            try
            {
                if (KeySize > 0)
                {
                    if (encryptedData.Length > 0)
                    {
                        // Decryption needs the private parameters; passing false selects PKCS#1
                        // v1.5 padding, the same as Encrypt uses.
                        byte[] tmp = RSADecrypt(encryptedData, mRSA.ExportParameters(true), false);
                        return tmp;
                    }
                    else return encryptedData;
                }
                else return encryptedData;
            }
            catch (Exception ex)
            { throw new InvalidOperationException("Fehler bei DeEncrypt()!", ex); }
        }

        /// <summary>
        /// Entschlüsselt einen String und fügt diesen wieder in den String ein.
        /// </summary>
        /// <param name="Wert">String</param>
        public void DeEncrypt(ref string Wert, bool Base64)
        {
            try
            {
                if (KeySize > 0)
                {
                    if (Wert.Length > 0)
                    {
                        // Inverse of one Encrypt(string) piece: text to ciphertext bytes via
                        // mConvert, RSA decryption, then bytes back to text, written through ref
                        // into the caller's variable or array element.
                        byte[] bEnt = mConvert.TextString2ByteArray(ref Wert);
                        byte[] bVer = RSADecrypt(bEnt, mRSA.ExportParameters(true), false);

                        Wert = mConvert.ByteArray2TextString(ref bVer);
                    }
                }
            }
            catch (Exception ex)
            { throw new InvalidOperationException("Fehler bei DeEncryptVoid(Wert) <" + Wert + ">", ex); }
        }

        /// <summary>
        /// Entschlüsselt ein String Array und gibt einen einzigen String zurück.
        /// </summary>
        /// <param name="Wert">String Array</param>
        /// <returns>Returns String</returns>
        public string DeEncrypt(string[] Wert, bool Base64)
        {
            try
            {
                int iWertLength = Wert.Length;
                // Reports the total piece count first, then each tenth index from 10 onward (10,
                // 20, 30...), so indexes 0 through 9 produce no Count message.
                Status("PROGRESS:Max=" + iWertLength.ToString(), false, false);

                for (int i = 0; i < iWertLength; i++)
                {
                    DeEncrypt(ref Wert[i], Base64);

                    if (i > 9)
                        if ((i % 10) == 0)
                            Status("PROGRESS:Count=" + i.ToString(), false, false);
                }

                // The pieces were decrypted in place in the caller's array and are joined with no
                // separator, restoring the string that Encrypt(string) split.
                return String.Join("", Wert);
            }
            catch (Exception ex)
            { throw new InvalidOperationException("Fehler bei DeEncryptStringArr()",ex); }
        }

        /// <summary>
        /// Builds a temporary provider only to import the given parameters, so callers choose
        /// public or private parameters by what they export; DoOAEPPadding false selects PKCS#1
        /// v1.5.
        /// </summary>
        private byte[] RSAEncrypt(byte[] DataToEncrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                using RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(KeySize);
                RSA.ImportParameters(RSAKeyInfo);

                return RSA.Encrypt(DataToEncrypt, DoOAEPPadding);
            }
            catch (Exception ex)
            { throw new InvalidOperationException("Fehler bei RSAEncrypt()!", ex); }
        }

        /// <summary>
        /// Same pattern as RSAEncrypt; the imported parameters must include the private exponent
        /// for Decrypt to work.
        /// </summary>
        private byte[] RSADecrypt(byte[] DataToDecrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                using RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(KeySize);
                RSA.ImportParameters(RSAKeyInfo);

                return RSA.Decrypt(DataToDecrypt, DoOAEPPadding);
            }
            catch (Exception ex)
            { throw new InvalidOperationException("Fehler bei RSADecrypt()!", ex); }
        }

        /// <summary>
        /// Hashes the data with SHA-1 and signs that hash with the imported private key; the
        /// imported key replaces the default-size key of the new provider.
        /// </summary>
        private byte[] HashAndSignBytes(byte[] DataToSign, RSAParameters Key)
        {
            try
            {
                using RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSA.ImportParameters(Key);

                return RSA.SignData(DataToSign, new SHA1CryptoServiceProvider());
            }
            catch (CryptographicException e)
            { throw new InvalidOperationException("Fehler bei HashAndSignBytes()!", e); }
        }

        /// <summary>
        /// Recomputes the SHA-1 hash and checks it against SignedData with the imported public key,
        /// returning false on a mismatch rather than throwing.
        /// </summary>
        private bool VerifySignedHash(byte[] DataToVerify, byte[] SignedData, RSAParameters Key)
        {
            try
            {
                using RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSA.ImportParameters(Key);

                return RSA.VerifyData(DataToVerify, new SHA1CryptoServiceProvider(),SignedData);
            }
            catch (CryptographicException e)
            { throw new InvalidOperationException("Fehler bei VerifySignedHash()!", e); }
        }

        /// <summary>
        /// Verifiziert Daten mit der Signatur. Die Daten müssen UTF8 Kodiert sein.
        /// </summary>
        /// <param name="OriginalDaten">Die angeblichen Daten. Die Daten müssen UTF8 Kodiert sein.</param>
        /// <param name="Signatur">Die Signatur.</param>
        /// <returns>Ist die Signatur OK wird true zurückgegeben</returns>
        public bool VerifiziereDaten(string OriginalDaten, string Signatur)
        {
            try
            {
                // The data and the signature text go through the same mConvert conversion,
                // matching how Signatur(string) turns the signature bytes into text.
                byte[] bOriginalDaten = mConvert.TextString2ByteArray(ref OriginalDaten);
                byte[] bSignatur = mConvert.TextString2ByteArray(ref Signatur);

                return VerifySignedHash(bOriginalDaten, bSignatur, mRSA.ExportParameters(false));
            }
            catch (CryptographicException e)
            { throw new InvalidOperationException("Fehler bei VerifiziereDaten()!", e); }
        }

        /// <summary>
        /// Liefert die Signatur für die OriginalDaten.
        /// </summary>
        /// <param name="OriginalDaten">Die zu signierenden Daten (UTF8)</param>
        /// <returns>Eine Signatur der Orignal Daten</returns>
        public string Signatur(string OriginalDaten)
        {
            try
            {
                byte[] bOriginalDaten = mConvert.TextString2ByteArray(ref OriginalDaten);
                // Delegates to the byte overload, which signs with the private parameters of mRSA.
                byte[] bSignatur = Signatur(bOriginalDaten);

                return mConvert.ByteArray2TextString(ref bSignatur);
            }
            catch (CryptographicException e)
            {
                throw new InvalidOperationException("Fehler bei Signatur()!", e);
            }
        }

        /// <summary>
        /// Verifiziert Daten mit der Signatur
        /// </summary>
        /// <param name="OriginalDaten">Die angeblichen OriginalDaten</param>
        /// <param name="Signatur">Die Signatur</param>
        /// <returns>Ist die Signatur OK wird true zurückgegeben</returns>
        public bool VerifiziereDaten(byte[] OriginalDaten, byte[] Signatur)
        {
            try
            {
                // Only the public parameters are needed, so a key loaded through PublicKey is
                // enough for verification.
                return VerifySignedHash(OriginalDaten, Signatur, mRSA.ExportParameters(false));
            }
            catch (CryptographicException e)
            {
                throw new InvalidOperationException("Fehler bei HashAndSignBytes()!", e);
            }
        }

        /// <summary>
        /// Liefert die Signatur für die OriginalDaten.
        /// </summary>
        /// <param name="OriginalDaten">Die zu signierenden Daten.</param>
        /// <returns>Eine Signatur der Orignal Daten</returns>
        public byte[] Signatur(byte[] OriginalDaten)
        {
            try
            {
                // Requires mRSA to hold a private key; VerifiziereDaten checks the resulting
                // signature with the matching public key.
                return HashAndSignBytes(OriginalDaten, mRSA.ExportParameters(true));
            }
            catch (CryptographicException e)
            {
                throw new InvalidOperationException("Fehler bei HashAndSignBytes()!", e);
            }
        }
    }
}
