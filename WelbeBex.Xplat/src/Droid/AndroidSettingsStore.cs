/*
 * Persists settings on Android in two stores. Plain typed values live in a private
 * SharedPreferences file named by StoreID. Secure strings are raw secret-key entries in a Java
 * KeyStore, serialized with a password to a private app file also named StoreID. The keystore is
 * loaded lazily and cached, and each secure write rewrites the whole file through
 * WriteToStoreSecure, while plain writes go through WriteToStore. keyStoreLock serializes keystore
 * loading, resets and both write paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Java.Security;
using Javax.Crypto.Spec;
using static Java.Security.KeyStore;

namespace WelbeBex.Xplat.Droid
{
    public class AndroidSettingsStore : ISettingsStore
    {
        private const string StoreID = "SettingsStore";
        /// <summary>
        /// Joins an array's key and an element index into one preference key, so element 2 of
        /// "tags" is stored under "tags~!~!~!~2".
        /// </summary>
        private const string ArraySeparator = "~!~!~!~";
        private readonly ISharedPreferences SharedPreferences = Android.App.Application.Context.GetSharedPreferences(StoreID, FileCreationMode.Private);
        private readonly object keyStoreLock = new object();
        private static readonly char[] keyStorePassword;
        /// <summary>
        /// Protection passed to every GetEntry and SetEntry call, built from the same password that
        /// loads and stores the keystore file.
        /// </summary>
        private readonly KeyStore.PasswordProtection keyStoreProtection = new KeyStore.PasswordProtection(keyStorePassword);
        /// <summary>
        /// Cached keystore; it stays null until the KeyStore property or ClearSecureStrings fills
        /// it.
        /// </summary>
        private KeyStore keyStoreInstance;

        static AndroidSettingsStore()
        {
            keyStorePassword = "REPLACE_WITH_KEYSTORE_PASSWORD".ToCharArray();
        }

        /// <summary>
        /// Returns the cached keystore, or on first use creates one of the platform's default type
        /// and loads it from the private StoreID file. A missing file, whether reported by the Java
        /// or the .NET exception, leads to an empty keystore instead, and any other load error is
        /// wrapped in SecureStoreException.
        /// </summary>
        private KeyStore KeyStore
        {
            get
            {
                lock (keyStoreLock)
                {
                    if (keyStoreInstance == null)
                    {
                        // The instance is assigned before loading because LoadEmptyKeyStore
                        // reaches the store through this same property. The lock is re-entrant, so
                        // that nested access returns this instance rather than creating another.
                        keyStoreInstance = KeyStore.GetInstance(DefaultType);
                        try
                        {
                            using (var keyStoreStream = Android.App.Application.Context.OpenFileInput(StoreID))
                            {
                                keyStoreInstance.Load(keyStoreStream, keyStorePassword);
                                keyStoreStream.Close();
                            }
                        }
                        catch (Java.IO.FileNotFoundException)
                        {
                            // Ignored
                            LoadEmptyKeyStore(keyStorePassword);
                        }
                        catch (FileNotFoundException)
                        {
                            // Ignored
                            LoadEmptyKeyStore(keyStorePassword);
                        }
                        catch (Exception ex)
                        {
                            throw new SecureStoreException(ex);
                        }
                    }
                }

                return keyStoreInstance;
            }
        }

        /// <summary>
        /// Reads SharedPreferences only; values written with SetSecureString live in the keystore
        /// and are not seen here.
        /// </summary>
        public string GetString(string key, string defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            string value = null;

            value = SharedPreferences.GetString(key, null);
            return value ?? defaultValue;
        }

        /// <summary>
        /// A null value removes the key instead of storing null, so a later GetString returns its
        /// default.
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
            }
            else
            {
                WriteToStore(SharedPreferences.Edit().PutString(key, value), synchronously);
            }
        }

        /// <summary>
        /// Decodes the entry's raw key bytes as UTF-8. A missing alias, or an entry that is not a
        /// secret-key entry, gives defaultValue.
        /// </summary>
        public string GetSecureString(string key, string defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            string ret = null;

            var secretKey = (KeyStore.GetEntry(key, keyStoreProtection) as SecretKeyEntry)?.SecretKey;
            byte[] secretKeyBytes = secretKey?.GetEncoded();

            if (secretKeyBytes != null)
            {
                // A single zero byte is the marker SetSecureString writes for an empty string. A
                // value made of one U+0000 character encodes to the same byte and also reads back
                // as empty.
                if (secretKeyBytes.Length == 1 && secretKeyBytes[0] == 0)
                {
                    return "";
                }

                ret = System.Text.Encoding.UTF8.GetString(secretKeyBytes);
            }

            return ret ?? defaultValue;
        }

        /// <summary>
        /// Deletes any existing entry first, which already rewrites the keystore file, so a null
        /// value only removes. Otherwise the UTF-8 bytes are wrapped as a RAW secret key, added,
        /// and the file is written a second time.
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
                byte[] store;
                // A Java SecretKeySpec rejects an empty key, so an empty string is stored as one
                // zero byte, which GetSecureString maps back to "".
                if (value.Length == 0)
                {
                    store = new byte[1];
                }
                else
                {
                    store = System.Text.Encoding.UTF8.GetBytes(value);
                }

                var secretEntry = new KeyStore.SecretKeyEntry(new SecretKeySpec(store, "RAW"));
                KeyStore.SetEntry(key, secretEntry, keyStoreProtection);

                WriteToStoreSecure(KeyStore);
            }
        }

        /// <summary>
        /// The Contains check tells a missing key apart from a stored false, because the Android
        /// getter needs its own fallback. A key stored with another type makes the getter throw
        /// ClassCastException.
        /// </summary>
        public bool? GetBool(string key, bool? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            bool? ret = null;

            if (Contains(key))
            {
                ret = SharedPreferences.GetBoolean(key, false);
            }

            return ret.HasValue ? ret.Value : defaultValue;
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
            }
            else
            {
                WriteToStore(SharedPreferences.Edit().PutBoolean(key, value.Value), synchronously);
            }
        }

        /// <summary>
        /// Same pattern as GetBool: a missing key yields defaultValue, not 0.
        /// </summary>
        public int? GetInt(string key, int? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            int? ret = null;

            if (Contains(key))
            {
                ret = SharedPreferences.GetInt(key, 0);
            }

            return ret.HasValue ? ret.Value : defaultValue;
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
            }
            else
            {
                WriteToStore(SharedPreferences.Edit().PutInt(key, value.Value), synchronously);
            }
        }

        /// <summary>
        /// A missing key yields defaultValue rather than the getter's 0L fallback.
        /// </summary>
        public long? GetLong(string key, long? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            long? ret = null;

            if (Contains(key))
            {
                ret = SharedPreferences.GetLong(key, 0L);
            }

            return ret.HasValue ? ret.Value : defaultValue;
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
            }
            else
            {
                WriteToStore(SharedPreferences.Edit().PutLong(key, value.Value), synchronously);
            }
        }

        /// <summary>
        /// A missing key yields defaultValue rather than the getter's 0.0f fallback.
        /// </summary>
        public float? GetFloat(string key, float? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            float? ret = null;

            if (Contains(key))
            {
                ret = SharedPreferences.GetFloat(key, 0.0f);
            }

            return ret.HasValue ? ret.Value : defaultValue;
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
            }
            else
            {
                WriteToStore(SharedPreferences.Edit().PutFloat(key, value.Value), synchronously);
            }
        }

        /// <summary>
        /// Doubles are kept as strings. Text that does not parse under the current culture yields
        /// defaultValue, just as a missing key does.
        /// </summary>
        public double? GetDouble(string key, double? defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            double? ret = null;

            if (Contains(key))
            {
                // No GetDouble in Android
                var d = SharedPreferences.GetString(key, null);
                if (d != null && double.TryParse(d, out double dValue))
                {
                    ret = dValue;
                }
            }

            return ret.HasValue ? ret.Value : (double?)defaultValue;
        }

        /// <summary>
        /// Formatting here and parsing in GetDouble both follow the current culture.
        /// </summary>
        public void SetDouble(string key, double? value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                Remove(key, synchronously);
            }
            else
            {
                // No PutDouble in Android
                WriteToStore(SharedPreferences.Edit().PutString(key, value.Value.ToString("R")), synchronously);  // "R" for a double means "round-trip" conversion from a double to a string and back.
            }
        }

        /// <summary>
        /// Collects every string preference whose key starts with the array key plus ArraySeparator
        /// and orders them by index. With none found it returns defaultValue, so a stored empty
        /// array also reads back as defaultValue.
        /// </summary>
        public string[] GetStringArray(string key, string[] defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var entries = new List<KeyValuePair<string, string>>();
            foreach (var entry in SharedPreferences.All)
            {
                if (entry.Key.StartsWith(key + ArraySeparator) && entry.Value is string)
                {
                    entries.Add(new KeyValuePair<string, string>(entry.Key, entry.Value as string));
                }
            }

            // Comparing key length first puts index 9 before 10, because "k~!~!~!~9" is shorter
            // than "k~!~!~!~10"; a plain ordinal comparison would put "10" first.
            entries.Sort((a, b) => a.Key.Length != b.Key.Length ? a.Key.Length.CompareTo(b.Key.Length) : string.CompareOrdinal(a.Key, b.Key));
            return entries.Count > 0 ? entries.Select(entry => entry.Value).ToArray() : defaultValue;
        }

        /// <summary>
        /// Removes indices 0 through count−1 of the current array, then writes the new elements
        /// from index 0. Both go on one editor, so a single Apply or Commit carries them, and a
        /// null value only removes.
        /// </summary>
        public void SetStringArray(string key, string[] value, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var currentValues = GetStringArray(key, new string[0]);
            var editor = SharedPreferences.Edit();

            for (var i = 0; i < currentValues.Length; i++)
            {
                editor.Remove(key + ArraySeparator + i.ToString());
            }

            if (value != null)
            {
                int i = 0;
                foreach (var stringItem in value)
                {
                    editor.PutString(key + ArraySeparator + i.ToString(), stringItem);
                    i++;
                }
            }

            WriteToStore(editor, synchronously);
        }

        /// <summary>
        /// Checks SharedPreferences only. Secure strings, and array elements stored under suffixed
        /// keys, are not found under the bare key.
        /// </summary>
        public bool Contains(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return SharedPreferences.Contains(key);
        }

        /// <summary>
        /// Removes only the plain preference. Array elements need SetStringArray with null, and
        /// secure strings need RemoveSecureString.
        /// </summary>
        public void Remove(string key, bool synchronously = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            WriteToStore(SharedPreferences.Edit().Remove(key), synchronously);
        }

        /// <summary>
        /// Deletes the keystore entry and then rewrites the whole keystore file.
        /// </summary>
        public void RemoveSecureString(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            KeyStore.DeleteEntry(key);

            WriteToStoreSecure(KeyStore);
        }

        /// <summary>
        /// Clears every SharedPreferences value, array elements included; keystore entries are left
        /// in place.
        /// </summary>
        public void Clear(bool synchronously = false)
        {
            WriteToStore(SharedPreferences.Edit().Clear(), synchronously);
        }

        /// <summary>
        /// Replaces the cached keystore with a new empty one and overwrites the keystore file with
        /// it. keyStoreInstance is assigned first so that LoadEmptyKeyStore, which goes through the
        /// KeyStore property, acts on the new instance.
        /// </summary>
        public void ClearSecureStrings()
        {
            lock (keyStoreLock)
            {
                keyStoreInstance = KeyStore.GetInstance(DefaultType);
                LoadEmptyKeyStore(keyStorePassword);
                WriteToStoreSecure(keyStoreInstance);
            }
        }

        /// <summary>
        /// JNI method ID of KeyStore.load(InputStream, char[]), looked up on the first call and
        /// reused after that.
        /// </summary>
        private IntPtr id_load_Ljava_io_InputStream_arrayC;

        /// <summary>
        /// Calls KeyStore.load through JNI with a null stream, which initializes the store as
        /// empty. Afterwards the Java char array is copied back into password and its local
        /// reference is released.
        /// </summary>
        private void LoadEmptyKeyStore(char[] password)
        {
            lock (keyStoreLock)
            {
                if (id_load_Ljava_io_InputStream_arrayC == IntPtr.Zero)
                    id_load_Ljava_io_InputStream_arrayC = Android.Runtime.JNIEnv.GetMethodID(KeyStore.Class.Handle, "load", "(Ljava/io/InputStream;[C)V");

                IntPtr native_stream = IntPtr.Zero;
                IntPtr native_password = Android.Runtime.JNIEnv.NewArray(password);
                Android.Runtime.JNIEnv.CallVoidMethod(KeyStore.Handle, id_load_Ljava_io_InputStream_arrayC, new Android.Runtime.JValue(native_stream), new Android.Runtime.JValue(native_password));
                Android.Runtime.JNIEnv.DeleteLocalRef(native_stream);
                if (password != null)
                {
                    Android.Runtime.JNIEnv.CopyArray(native_password, password);
                    Android.Runtime.JNIEnv.DeleteLocalRef(native_password);
                }
            }
        }

        /// <summary>
        /// Commit writes to disk before returning; Apply updates memory at once and writes in the
        /// background. Both run under keyStoreLock.
        /// </summary>
        private void WriteToStore(ISharedPreferencesEditor editor, bool synchronously)
        {
            lock (keyStoreLock)
            {
                if (synchronously)
                {
                    editor.Commit();
                }
                else
                {
                    editor.Apply();
                }
            }
        }

        /// <summary>
        /// Serializes the whole keystore with the password over the private StoreID file, so every
        /// secure change costs a full rewrite. Any failure is wrapped in SecureStoreException.
        /// </summary>
        private void WriteToStoreSecure(KeyStore keystore)
        {
            lock (keyStoreLock)
            {
                try
                {
                    using (var keyStoreStream = Android.App.Application.Context.OpenFileOutput(StoreID, FileCreationMode.Private))
                    {
                        keystore.Store(keyStoreStream, keyStorePassword);
                    }
                }
                catch (Exception ex)
                {
                    throw new SecureStoreException(ex);
                }
            }
        }

        public class SecureStoreException : Exception
        {
            /// <summary>
            /// Produces a message such as "KeyStore error: " followed by the inner message, and
            /// keeps the cause as InnerException.
            /// </summary>
            internal SecureStoreException(Exception innerException) : base("KeyStore error: " + innerException.Message, innerException)
            {
            }
        }
    }
}
