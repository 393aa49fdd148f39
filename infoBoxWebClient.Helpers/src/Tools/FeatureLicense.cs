/*
 * Holds a list of key/value features, serializes them to XML and packs that XML into an
 * AES-encrypted Base64 string, and unpacks such strings again. Encode writes 32 key bytes, then 16
 * IV bytes, then the encrypted text bytes. Read takes the same offsets to rebuild the cipher and
 * deserialize the XML. Activate decodes a given string, or an encoded Default license when the
 * string is null or empty, and stores the result in the static Active property. GetValue and
 * GetAsBoolean then look features up by key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    [XmlRoot("License")]
    public class FeatureLicense
    {
        /// <summary>
        /// Shared by the whole process and null until Activate succeeds; if Read throws inside
        /// Activate, the previous value stays because the assignment comes after Read.
        /// </summary>
        public static FeatureLicense Active { get; set; }

        /// <summary>
        /// May be null on an instance built with the parameterless constructor, so every lookup
        /// checks for null first.
        /// </summary>
        public List<Feature> Features { get; set; }

        public FeatureLicense()
        {
        }

        /// <summary>
        /// Only customer.number is set; Activate encodes this license so it goes through the same
        /// Read path as a supplied one.
        /// </summary>
        public static FeatureLicense Default()
        {
            var ret = new FeatureLicense();
            ret.SetFeature("customer.number", "000000");
            return ret;
        }

        public static void Activate(string b64enc)
        {
            if(string.IsNullOrEmpty(b64enc))
            {
                b64enc = Default().Encode();
                ClientToolbox.Logger.Debug("Keine Feature-Lizenz gefunden. Verwende Standardeinstellungen.");
            }

            // Read throws on invalid Base64 or a payload shorter than 48 bytes, and nothing here
            // catches it.
            Active = Read(b64enc);
            ClientToolbox.Logger.Debug("Lizenz aktiviert.");
            Active.Features.ForEach(x => { ClientToolbox.Logger.Debug($"{x.Key}={x.Value}"); });
        }

        /// <summary>
        /// Liest eine FeatureLicense aus einem Base64-String.
        /// </summary>
        /// <param name="b64enc"></param>
        /// <returns></returns>
        public static FeatureLicense Read(string b64enc)
        {
            // Bytes 0–31 are the AES key, 32–47 the IV and the rest the encrypted text, in the
            // order Encode writes them.
            var lic = Convert.FromBase64String(b64enc);

            int offset = 48;
            var xml = new byte[lic.Length - offset];
            Array.Copy(lic, offset, xml, 0, xml.Length);

            // Key and IV go back to Base64 because InfoBoxCrypt receives them as strings, matching
            // the Base64 form Encode reads from crypt.AesKey.
            string key = Convert.ToBase64String(lic, 0, 32);
            string iv = Convert.ToBase64String(lic, 32, 16);

            var byteArray = TordelorConvert.ByteArray2TextString(ref xml);
            var crypt = new InfoBoxCrypt(2048, 256, 256, new string[] { key, iv });
            var decxml = crypt.DecryptAes(byteArray, false);

            var s = new XmlSerializer(typeof(FeatureLicense));
            FeatureLicense ret;
            using (TextReader tr = new StringReader(decxml))
            {
                ret = (FeatureLicense)s.Deserialize(tr);
            }

            return ret;
        }

        /// <summary>
        /// Verschlüsselt diese FeatureLicense und gibt sie als Base64-String aus.
        /// </summary>
        /// <returns></returns>
        public string Encode()
        {
            string plainXML = "";
            var s = new XmlSerializer(typeof(FeatureLicense));
            using (var stringWriter = new StringWriter())
            {
                s.Serialize(stringWriter, this);
                plainXML = stringWriter.ToString();
            }

            //Generieren
            var crypt = new InfoBoxCrypt(2048, 256, 256, null);
            // The cipher's key and IV are copied to the front of the output so Read can rebuild
            // the same cipher.
            var key = Convert.FromBase64String(crypt.AesKey[0]);
            var iv = Convert.FromBase64String(crypt.AesKey[1]);

            // Encrypts the XML from ToXml; only element 0 of the EncryptAes result is used.
            var encxml = crypt.EncryptAes(ToXml())[0];
            var textxml = TordelorConvert.TextString2ByteArray(ref encxml);
            var result = new byte[48 + textxml.Length];
            Array.Copy(key, 0, result, 0, 32);
            Array.Copy(iv, 0, result, 32, 16);
            Array.Copy(textxml, 0, result, 48, textxml.Length);
            var ret = Convert.ToBase64String(result);

            return ret;
        }

        /// <summary>
        /// Returns the first feature whose key matches exactly, case-sensitive, or null.
        /// </summary>
        public Feature FindFeature(string key)
        {
            if (Features == null)
                return null;
            else
                return Features.Find(x => x.Key == key);
        }

        public string GetValue(string key, string defValue)
        {
            var feature = FindFeature(key);
            if (feature != null)
                return feature.Value;
            else
                return defValue;
        }

        /// <summary>
        /// A missing feature counts as false.
        /// </summary>
        public bool GetAsBoolean(string key)
        {
            var feature = FindFeature(key);
            return (feature != null) ? feature.AsBoolean() : false;
        }

        /// <summary>
        /// Creates the list on first use; an existing key is updated in place, so this method never
        /// adds a second entry for a key.
        /// </summary>
        public void SetFeature(string key, string value)
        {
            if (Features == null) Features = new List<Feature>();

            var feature = FindFeature(key);
            if (feature == null)
            {
                Features.Add(new Feature(key, value));
            }
            else
            {
                feature.Value = value;
            }
        }

        private string ToXml()
        {
            var s = new XmlSerializer(typeof(FeatureLicense));
            using (var stringWriter = new StringWriter())
            {
                s.Serialize(stringWriter, this);
                return stringWriter.ToString();
            }
        }

        public override string ToString()
        {
            return ToXml();
        }

        public class Feature
        {
            public Feature()
            {
            }

            public Feature(string key, string value)
            {
                this.Key = key;
                this.Value = value;
            }

            [XmlAttribute]
            public string Key { get; set; }

            [XmlAttribute]
            public string Value { get; set; }

            public bool AsBoolean()
            {
                // Only the exact string "1" is true; "true", "yes" or null give false.
                return (Value == "1") ? true : false;
            }

            public override string ToString()
            {
                return $"{Key} ({Value})";
            }
        }
    }
}
