/*
 * Bundles an RSA key pair, an AES key with IV and a hash algorithm into one disposable object for
 * hybrid encryption and signing of text. The constructor raises each requested size to at least
 * its ClientToolbox default, builds the AES, hash and RSA objects, and then either loads a given
 * Base64 AES key and IV or generates new ones. Text crosses into bytes and back through
 * TordelorConvert's code page 1252 conversion, so ciphertexts and signatures come back as strings
 * holding one character per byte. RSA encryption returns a list of per-block ciphertexts and AES
 * encryption a one-element list, and the matching decrypt methods take those back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using log4net;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    public class InfoBoxCrypt : IDisposable
    {
        /// <summary>
        /// Sizes in bits after the constructor has raised them to the ClientToolbox minimums;
        /// rsaKeySize also sets how many characters EncryptRsa packs into each block.
        /// </summary>
        private readonly int rsaKeySize;
        private readonly int aesKeySize;
        private readonly int shaKeySize;

        /// <summary>
        /// Holds the RSA key pair used for encryption and signatures; the PublicKey and PrivateKey
        /// setters replace it through XML import.
        /// </summary>
        private RSACryptoServiceProvider rsaCryptoServiceProvider = null;
        /// <summary>
        /// Shared AES settings plus the current key and IV; the encrypt and decrypt methods copy
        /// them into a fresh instance for each call.
        /// </summary>
        private AesManaged aesKey = null;
        /// <summary>
        /// Hash used by Signature and VerifyData, chosen from shaKeySize in the constructor or
        /// replaced through ShaKey.
        /// </summary>
        private HashAlgorithm shaKey = null;

        #region IDisposable Implementierung
        /// <summary>
        /// To detect wheter Dispose was already called
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Releases the three crypto objects once; later calls do nothing because disposedValue is
        /// already set. A hash algorithm assigned through ShaKey is disposed here as well.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.aesKey.Dispose();
                    this.shaKey.Dispose();
                    this.rsaCryptoServiceProvider.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Konstruktoren

        public InfoBoxCrypt() : this(ClientToolbox.DefaultRsaKeySize, ClientToolbox.DefaultAesKeySize, ClientToolbox.DefaultShaKeySize, null) { }
        public InfoBoxCrypt(int rsaKeySize, int aesKeySize, int shaKeySize) : this(rsaKeySize, aesKeySize, shaKeySize, null) { }

        /// <summary>
        /// The given key sizes act as lower bounds checked against the ClientToolbox defaults: any
        /// smaller value, including zero or a negative one, is replaced by the default. When aesKey
        /// is given it must hold a Base64 key at index 0 and a Base64 IV at index 1.
        /// </summary>
        public InfoBoxCrypt(int rsaKeySize, int aesKeySize, int shaKeySize, string[] aesKey)
        {
            // RSA
            if (rsaKeySize < ClientToolbox.DefaultRsaKeySize)
                this.rsaKeySize = ClientToolbox.DefaultRsaKeySize;
            else
                this.rsaKeySize = rsaKeySize;

            // AES
            if (aesKeySize < ClientToolbox.DefaultAesKeySize)
                this.aesKeySize = ClientToolbox.DefaultAesKeySize;
            else
                this.aesKeySize = aesKeySize;

            // SHA
            if (shaKeySize < ClientToolbox.DefaultShaKeySize)
                this.shaKeySize = ClientToolbox.DefaultShaKeySize;
            else
                this.shaKeySize = shaKeySize;

            // CBC with a 128-bit block, the only block size AES allows, so the IV is 16 bytes.
            this.aesKey = new AesManaged()
            {
                Mode = CipherMode.CBC,
                BlockSize = 128,
                Padding = PaddingMode.ISO10126
            };

            // Only 256, 384 and 512 pick a matching SHA-2 variant; any other size at or above the
            // default, such as 1024, falls back to SHA-256.
            switch (this.shaKeySize)
            {
                case 256:
                    this.shaKey = new SHA256Managed();
                    break;
                case 384:
                    this.shaKey = new SHA384Managed();
                    break;
                case 512:
                    this.shaKey = new SHA512Managed();
                    break;
                default:
                    this.shaKey = new SHA256Managed();
                    break;
            }

            // With PersistKeyInCsp off the key pair is not kept in a key container and lives only
            // as long as this object.
            this.rsaCryptoServiceProvider = new RSACryptoServiceProvider(this.rsaKeySize)
            {
                PersistKeyInCsp = false
            };

            // Importing a supplied key through the AesKey setter lets two instances share one key
            // and IV; otherwise a random key and IV are generated after the key size is set, since
            // GenerateKey uses the current KeySize.
            if (aesKey != null)
            {
                this.AesKey = aesKey;
            }
            else
            {
                this.aesKey.KeySize = aesKeySize;
                this.aesKey.GenerateKey();
                this.aesKey.GenerateIV();
            }

        }
        #endregion

        #region Eigenschaften

        /// <summary>
        /// Öffentlicher schlüssel je nach Version muss jedoch auch vom Server geholt werden
        /// </summary>
        public String PublicKey
        {
            get
            {
                // XML with modulus and exponent only, suitable to hand to a peer for encryption or
                // signature checks.
                return this.rsaCryptoServiceProvider.ToXmlString(false);
            }
            set
            {
                // An empty string leaves the current key pair unchanged; any other value must be
                // RSA key XML and replaces the whole pair, so importing public-only XML here
                // removes the ability to decrypt or sign.
                if (value.Length > 0)
                    this.rsaCryptoServiceProvider.FromXmlString(value);
            }
        }

        public string PrivateKey
        {
            get
            {
                // Includes the private parameters, so whoever holds this string can decrypt and
                // sign; ToXmlString throws if only a public key was loaded.
                return this.rsaCryptoServiceProvider.ToXmlString(true);
            }
            set
            {
                // Same import as the PublicKey setter; the XML itself decides whether private
                // parameters come along.
                if (value.Length > 0)
                    this.rsaCryptoServiceProvider.FromXmlString(value);
            }
        }

        /// <summary>
        /// Wenn kein Schüsel mitgegeben wird wird einer erstellt (index0 = Key, index1 = IV)
        /// Der Key kann direkt gespeichert werden. Der IV muss im Header mitliegen
        /// </summary>
        public string[] AesKey
        {
            get
            {
                // Returns a new array on each call, so changing its elements does not alter the
                // key.
                return new String[] { Convert.ToBase64String(this.aesKey.Key), Convert.ToBase64String(this.aesKey.IV) };
            }
            set
            {
                // The key length decides the AES variant, so it must decode to 16, 24 or 32 bytes;
                // the IV must decode to 16 bytes to match the block size.
                this.aesKey.Key = Convert.FromBase64String(value[0]);
                this.aesKey.IV = Convert.FromBase64String(value[1]);
            }
        }

        public HashAlgorithm ShaKey
        {
            get
            {
                return shaKey;
            }
            set
            {
                // A null assignment is ignored, so ShaKey never becomes null through this setter.
                if (value != null)
                    shaKey = value;
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Interleaves fixed slices of signatureKey with the two customer values, so signatureKey
        /// needs at least 38 characters or Substring throws. Example with signatureKey
        /// 'ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcd', customerNumber '42' and customerData 'X':
        /// 'IJK' + '42' + '9ab' + 'X' + 'FGHIJK' gives 'IJK429abXFGHIJK'.
        /// </summary>
        public static string GetSignatureReferenceKey(string signatureKey, string customerNumber, string customerData)
        {
            StringBuilder reference = new StringBuilder(string.Empty);
            reference.Append(signatureKey.Substring(8, 3))
                    .Append(customerNumber)
                    .Append(signatureKey.Substring(35, 3))
                    .Append(customerData)
                    .Append(signatureKey.Substring(5, 6));

            return reference.ToString();
        }
        #endregion


        #region Verschlüsselung RSA + AES

        /// <summary>
        /// Verschlüsselung mit RSA
        /// </summary>
        public List<String> EncryptRsa(String value)
        {
            List<String> result = new List<String>();

            if (value.Length > 0)
            {
                // Characters per block are a sixteenth of the key size in bits minus 6. For a
                // 2048-bit key that is 122, under the 245 bytes PKCS#1 v1.5 padding lets a
                // 256-byte modulus carry, and code page 1252 turns each character into one byte.
                int blockArea = this.rsaKeySize / 16 - 6;
                int blockCount;
                if (value.Length == 0) blockCount = 0;
                else
                {
                    // Ceiling division: 300 characters at 122 per block give 2 full blocks plus a
                    // remainder of 56, so 3 blocks.
                    blockCount = value.Length / blockArea;
                    if (value.Length % blockArea > 0) blockCount++;
                }

                for (int i = 0; i < blockCount; i++)
                {
                    // The last block takes whatever remains, which may be shorter than blockArea.
                    if (blockCount - 1 == i)
                        result.Add(value.Substring(blockArea * i));
                    else
                        result.Add(value.Substring(blockArea * i, blockArea));
                }

                for (int i = 0; i < blockCount; i++)
                {
                    String block = result[i];
                    byte[] data = TordelorConvert.TextString2ByteArray(ref block);
                    // false selects PKCS#1 v1.5 padding instead of OAEP, so the decrypting side
                    // must use the same; each ciphertext is as long as the modulus in bytes.
                    byte[] cipher = this.rsaCryptoServiceProvider.Encrypt(data, false);
                    result[i] = TordelorConvert.ByteArray2TextString(ref cipher);
                }
            }

            return result;
        }

        /// <summary>
        /// Verschlüsselung mit AES und mit Flushing
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2202:Objekte nicht mehrmals verwerfen")]
        public List<String> EncryptAes(String value)
        {
            List<String> result = new List<String>();

            // An empty string yields an empty list rather than ciphertext.
            if (value.Length > 0)
            {
                byte[] cipher;

                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("Es wurden keine Daten zur Verschlüsselung übergeben.");

                // A fresh AES object per call takes the stored key, IV, block size and mode.
                // Padding stays at the AesManaged default, and DecryptAes is set up the same way,
                // so both directions match.
                using (AesManaged aesCrypt = new AesManaged())
                {
                    aesCrypt.Key = this.aesKey.Key;
                    aesCrypt.IV = this.aesKey.IV;
                    aesCrypt.BlockSize = this.aesKey.BlockSize;
                    aesCrypt.Mode = this.aesKey.Mode;

                    using (ICryptoTransform encryptor = aesCrypt.CreateEncryptor(aesCrypt.Key, aesCrypt.IV))
                    {
                        using (MemoryStream msEncrypt = new MemoryStream())
                        {
                            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                            {
                                // StreamWriter encodes the text as UTF-8, unlike the code page
                                // 1252 used for the ciphertext string.
                                using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                                {
                                    swEncrypt.Write(value);
                                    swEncrypt.Flush();
                                }

                                // The array is read only after the writer's using block has closed
                                // the CryptoStream, because closing writes the final padded block;
                                // reading earlier would miss it.
                                cipher = msEncrypt.ToArray();
                            }
                        }
                    }
                }

                // The whole ciphertext goes into a single list element, unlike the per-block list
                // from EncryptRsa.
                result.Add(TordelorConvert.ByteArray2TextString(ref cipher));
            }

            return result;
        }

        /// <summary>
        /// Decrypts each non-empty block with the private key and joins the plaintexts in list
        /// order, which undoes EncryptRsa's split; an empty list gives an empty string.
        /// </summary>
        public string DecryptRsa(List<string> values, bool base64)
        {
            StringBuilder result = new StringBuilder(String.Empty);

            for (int i = 0; values.Count > i; i++)
            {
                if (rsaKeySize > 0)
                {
                    if (values[i].Length > 0)
                    {
                        String value = values[i];
                        byte[] data = TordelorConvert.TextString2ByteArray(ref value);
                        // The padding flag must match EncryptRsa's false, and a block encrypted
                        // under another key throws CryptographicException.
                        byte[] cipher = this.rsaCryptoServiceProvider.Decrypt(data, false);
                        result.Append(TordelorConvert.ByteArray2TextString(ref cipher));
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Entschlüsselung mit AES
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="CryptographicException"></exception>
#pragma warning disable S3457 // Format specifiers should be used correctly
        [SuppressMessage("Microsoft.Usage", "CA2202:Objekte nicht mehrmals verwerfen")]
        public string DecryptAes(String message, bool base64)
        {
            // Null or empty input throws before any AES object is created.
            if (string.IsNullOrEmpty(message))
                throw new ArgumentNullException("Es wurden keine Daten zur Entschlüsselung übergeben.");

            string plainText = string.Empty;

            using (AesManaged aesCrypt = new AesManaged())
            {
                aesCrypt.Key = this.aesKey.Key;
                aesCrypt.IV = this.aesKey.IV;
                aesCrypt.BlockSize = this.aesKey.BlockSize;
                aesCrypt.Mode = this.aesKey.Mode;

                using (ICryptoTransform decryptor = aesCrypt.CreateDecryptor(aesCrypt.Key, aesCrypt.IV))
                {
                    // The ciphertext string is turned back into bytes with code page 1252, the
                    // inverse of what EncryptAes returned.
                    using (MemoryStream msDecrypt = new MemoryStream(TordelorConvert.TextString2ByteArray(ref message)))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // StreamReader decodes UTF-8 by default, matching the writer in
                                // EncryptAes; a wrong key usually surfaces here as a
                                // CryptographicException while the padding is removed.
                                plainText = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }

            return plainText;
        }
#pragma warning restore S3457 // Format specifiers should be used correctly
        #endregion

        #region Signatur

        // Signieren und verifizieren der Daten
        public string Signature(string originalData)
        {
            byte[] data = TordelorConvert.TextString2ByteArray(ref originalData);
            // Signs with the private key using ShaKey as the digest, so VerifyData on the other
            // side must use the same hash size.
            byte[] signature = this.rsaCryptoServiceProvider.SignData(data, this.ShaKey);
            return TordelorConvert.ByteArray2TextString(ref signature);
        }

        public bool VerifyData(string originalData, string signature)
        {
            byte[] data = TordelorConvert.TextString2ByteArray(ref originalData);
            byte[] signByte = TordelorConvert.TextString2ByteArray(ref signature);
            // Logging happens only when a logger named 'internal' already exists and has debug
            // enabled; Exists does not create one.
            var logger = LogManager.Exists("internal");
            if (logger != null && logger.IsDebugEnabled)
            {
                logger.Debug("=== VerifyData ===");
                logger.Debug("Original=" + originalData);
                logger.Debug("ShaKey=" + this.ShaKey);
                logger.Debug("Signature(Base64)=" + Convert.ToBase64String(signByte));
                logger.Debug("=== End VerifyData ===");
            }
            // Needs only the public key, and returns false rather than throwing when data and
            // signature do not match.
            return this.rsaCryptoServiceProvider.VerifyData(data, this.ShaKey, signByte);
        }
        #endregion
    }
}
