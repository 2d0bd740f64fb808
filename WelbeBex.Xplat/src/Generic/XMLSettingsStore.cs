/*
 * Keeps settings in one XML file whose root settings element holds one child element per key, with
 * the element text as the value. The document is loaded or created on first access and kept in
 * memory, and each setter edits it and then saves the whole file. Plain values are written with
 * ToString and read back with the matching TryParse, so a missing or unparsable element gives the
 * caller's default. Secure strings are encrypted with Rijndael (class defaults: CBC mode, PKCS7
 * padding, 16-byte blocks) and stored as Base64 with a fresh random IV on each write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;

namespace WelbeBex.Xplat.Generic
{
    public class XMLSettingsStore : ISettingsStore
    {
        private readonly byte[] secureKey = UTF8Encoding.ASCII.GetBytes("SETTINGS_ENCRYPTION_KEY_32_CHARS");
        private readonly RandomNumberGenerator random = RandomNumberGenerator.Create();
        private readonly RijndaelManaged rijndael = new RijndaelManaged();
        private const string arraySeparator = "~!~!~!~";
        private readonly string nativeSettingsPath;
        /// <summary>
        /// In-memory document; it stays null until nativeSettings first loads or creates it.
        /// </summary>
        private XDocument nativeSettingsBacking;

        /// <summary>
        /// On first access, loads the file at nativeSettingsPath. If no file exists, it creates a
        /// document with an empty settings root and saves it at once so the file exists. The lock
        /// keeps two first accesses from both doing this.
        /// </summary>
        private XDocument nativeSettings
        {
            get
            {
                lock (nativeSettingsPath)
                {
                    if (nativeSettingsBacking == null)
                    {
                        if (!File.Exists(nativeSettingsPath))
                        {
                            // Create
                            nativeSettingsBacking = new XDocument();
                            nativeSettingsBacking.Add(new XElement("settings"));
                            WriteToStore(synchronously: true);
                        }
                        else
                        {
                            // Or load
                            nativeSettingsBacking = XDocument.Load(nativeSettingsPath);
                        }
                    }
                    return nativeSettingsBacking;
                }
            }
        }

        public string SettingsFilePath => nativeSettingsPath;

        /// <summary>
        /// Uses settings.xml in the folder of the executing assembly. CodeBase is a file URI, so
        /// Uri.LocalPath turns it into a local path.
        /// </summary>
        public XMLSettingsStore()
        {
            // Default to a settings file next to the executable
            nativeSettingsPath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), "settings.xml");
        }

        /// <summary>
        /// The file need not exist yet; it is created on first access.
        /// </summary>
        public XMLSettingsStore(string settingsFilePath)
        {
            nativeSettingsPath = settingsFilePath;
        }

        /// <summary>
        /// Keys become XML element names, so a key that is not a valid name (one containing a
        /// space, for example) makes the lookup throw an XmlException.
        /// </summary>
        public string GetString(string key, string defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return nativeSettings.Root.Element(key)?.Value ?? defaultValue;
        }

        /// <summary>
        /// Updates or adds the element through WriteValue, then saves the file.
        /// </summary>
        public void SetString(string key, string value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                Remove(key, synchronously);
                return;
            }

            WriteValue(key, value);
            WriteToStore(synchronously);
        }

        /// <summary>
        /// Decodes the Base64 text, takes the first 16 bytes as the IV and the rest as ciphertext,
        /// and decrypts with secureKey. An absent or empty element gives defaultValue.
        /// </summary>
        public string GetSecureString(string key, string defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var nativeValue = nativeSettings.Root.Element(key)?.Value;
            if (nativeValue != null && nativeValue.Length > 0)
            {
                var origBytes = Convert.FromBase64String(nativeValue);
                var iv = origBytes.Take(16).ToArray();
                var cypherText = origBytes.Skip(16).ToArray();

                var transform = rijndael.CreateDecryptor(secureKey, iv);
                var targetBytes = Transform(cypherText, transform);

                return Encoding.UTF8.GetString(targetBytes);
            }

            return defaultValue;
        }

        /// <summary>
        /// Removes every element with this key first, so a null value only removes and a new value
        /// never sits beside an old one. The new element is saved at once.
        /// </summary>
        public void SetSecureString(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            RemoveSecureString(key);

            if (value != null)
            {
                var plainText = Encoding.UTF8.GetBytes(value);

                // These 16 random bytes serve as the IV and are prepended to the output. For
                // example, "hello" (5 bytes) pads to one 16-byte block, giving 32 bytes and 44
                // Base64 characters.
                var cipherText = new byte[16];
                random.GetBytes(cipherText);

                var transform = rijndael.CreateEncryptor(secureKey, cipherText);
                var newBytes = cipherText.Concat(Transform(plainText, transform)).ToArray();

                nativeSettings.Root.Add(new XElement(key, Convert.ToBase64String(newBytes)));
                WriteToStore(synchronously: true);
            }
        }

        /// <summary>
        /// The CryptoStream must be disposed before ToArray, because disposing writes the final
        /// padded block. MemoryStream.ToArray still works on the closed stream.
        /// </summary>
        private byte[] Transform(byte[] buffer, ICryptoTransform transform)
        {
            var stream = new MemoryStream();
            using (var cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                cs.Write(buffer, 0, buffer.Length);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// A missing element reads as "", which fails to parse and returns defaultValue.
        /// bool.ToString writes "True" or "False", and TryParse accepts either.
        /// </summary>
        public bool? GetBool(string key, bool? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return Boolean.TryParse(nativeSettings.Root.Element(key)?.Value ?? "", out bool val) ? val : (bool?)defaultValue;
        }

        public void SetBool(string key, bool? value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                Remove(key, synchronously);
                return;
            }

            WriteValue(key, value);
            WriteToStore(synchronously);
        }

        /// <summary>
        /// Same pattern as GetBool: parse failure or a missing element gives defaultValue.
        /// </summary>
        public int? GetInt(string key, int? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return Int32.TryParse(nativeSettings.Root.Element(key)?.Value ?? "", out int val) ? val : (int?)defaultValue;
        }

        public void SetInt(string key, int? value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                Remove(key, synchronously);
                return;
            }

            WriteValue(key, value);
            WriteToStore(synchronously);
        }

        public long? GetLong(string key, long? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return Int64.TryParse(nativeSettings.Root.Element(key)?.Value ?? "", out long val) ? val : (long?)defaultValue;
        }

        public void SetLong(string key, long? value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                Remove(key, synchronously);
                return;
            }

            WriteValue(key, value);
            WriteToStore(synchronously);
        }

        /// <summary>
        /// Numbers are written by WriteValue and parsed here under the current culture.
        /// </summary>
        public float? GetFloat(string key, float? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return Single.TryParse(nativeSettings.Root.Element(key)?.Value ?? "", out float val) ? val : (float?)defaultValue;
        }

        public void SetFloat(string key, float? value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                Remove(key, synchronously);
                return;
            }

            WriteValue(key, value);
            WriteToStore(synchronously);
        }

        public double? GetDouble(string key, double? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return Double.TryParse(nativeSettings.Root.Element(key)?.Value ?? "", out double val) ? val : (double?)defaultValue;
        }

        public void SetDouble(string key, double? value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                Remove(key, synchronously);
                return;
            }

            WriteValue(key, value);
            WriteToStore(synchronously);
        }

        public string[] GetStringArray(string key, string[] defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            throw new PlatformNotSupportedException("TODO");
        }

        public void SetStringArray(string key, string[] value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                Remove(key, synchronously);
                return;
            }
            throw new PlatformNotSupportedException("TODO");
        }

        /// <summary>
        /// Matches any element with this name, secure strings included.
        /// </summary>
        public bool Contains(string key)
        {
            return nativeSettings.Root.Element(key) != null;
        }

        public void Remove(string key, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            throw new PlatformNotSupportedException("TODO");
        }

        /// <summary>
        /// Removes the key's elements, including a plain value stored under the same key, then
        /// saves the file.
        /// </summary>
        public void RemoveSecureString(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var node = nativeSettings.Root.Elements(key);
            foreach (var el in node)
            {
                el.Remove();
            }
            WriteToStore(synchronously: true);
        }

        public void Clear(bool synchronously = false)
        {
            throw new PlatformNotSupportedException("TODO");
        }

        public void ClearSecureStrings()
        {
            throw new PlatformNotSupportedException("TODO");
        }

        /// <summary>
        /// Updates the first element with this key in place, or appends a new one. The value text
        /// comes from ToString under the current culture.
        /// </summary>
        private void WriteValue(string key, object value)
        {
            var val = nativeSettings.Root.Element(key);
            if (val == null)
            {
                val = new XElement(key, value?.ToString());
                nativeSettings.Root.Add(val);
            }
            else
            {
                val.Value = value?.ToString();
            }
        }

        /// <summary>
        /// Saves the whole in-memory document to nativeSettingsPath on each call.
        /// </summary>
        private void WriteToStore(bool synchronously)
        {
            nativeSettingsBacking.Save(nativeSettingsPath);
        }
    }
}
