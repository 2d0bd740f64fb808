// Stand-in for java.security.KeyStore (secret key entries only) and javax.crypto's SecretKeySpec.
// A store must be loaded before use; it is saved to a stream as a password hash followed by its
// entries, and loading with another password fails as it does in Java.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Android.Runtime;

namespace Java.Security
{
    public interface IKey
    {
        byte[] GetEncoded();
    }

    [Register("java/security/KeyStore")]
    public class KeyStore : Java.Lang.Object
    {
        Dictionary<string, byte[]> entries;

        KeyStore()
        {
        }

        public static string DefaultType => "BKS";

        /// <summary>
        /// The type is ignored; every store holds only secret keys in this stub's own stream
        /// format.
        /// </summary>
        public static KeyStore GetInstance(string type) => new KeyStore();

        Dictionary<string, byte[]> Entries => entries ?? throw new KeyStoreException("Uninitialized keystore");

        static string PasswordHash(char[] password)
            => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? Array.Empty<char>())));

        [Register("load", "(Ljava/io/InputStream;[C)V", "")]
        public void Load(Stream stream, char[] password)
        {
            var loaded = new Dictionary<string, byte[]>();
            if (stream != null)
            {
                using var reader = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true);
                if (reader.ReadString() != PasswordHash(password))
                {
                    throw new Java.IO.IOException("Keystore was tampered with, or password was incorrect");
                }
                for (var count = reader.ReadInt32(); count > 0; count--)
                {
                    var alias = reader.ReadString();
                    loaded[alias] = reader.ReadBytes(reader.ReadInt32());
                }
            }
            entries = loaded;
        }

        public void Store(Stream stream, char[] password)
        {
            using var writer = new BinaryWriter(stream, Encoding.UTF8, leaveOpen: true);
            writer.Write(PasswordHash(password));
            writer.Write(Entries.Count);
            foreach (var entry in Entries)
            {
                writer.Write(entry.Key);
                writer.Write(entry.Value.Length);
                writer.Write(entry.Value);
            }
        }

        public IEntry GetEntry(string alias, IProtectionParameter protParam)
            => Entries.TryGetValue(alias, out var key) ? new SecretKeyEntry(new Javax.Crypto.Spec.SecretKeySpec(key, "RAW")) : null;

        /// <summary>
        /// Only a SecretKeyEntry is accepted; any other entry fails the cast, where Java also
        /// stores private key and certificate entries.
        /// </summary>
        public void SetEntry(string alias, IEntry entry, IProtectionParameter protParam)
            => Entries[alias] = ((SecretKeyEntry)entry).SecretKey.GetEncoded();

        public void DeleteEntry(string alias) => Entries.Remove(alias);

        public interface IEntry
        {
        }

        public interface IProtectionParameter
        {
        }

        public class PasswordProtection : Java.Lang.Object, IProtectionParameter
        {
            /// <summary>
            /// The password is dropped: entries are kept unencrypted and GetEntry returns them
            /// whatever protection is passed, where Java fails to recover an entry under the wrong
            /// password.
            /// </summary>
            public PasswordProtection(char[] password)
            {
            }
        }

        public sealed class SecretKeyEntry : Java.Lang.Object, IEntry
        {
            public SecretKeyEntry(Javax.Crypto.ISecretKey secretKey)
            {
                SecretKey = secretKey;
            }

            public Javax.Crypto.ISecretKey SecretKey { get; }
        }
    }

    public class KeyStoreException : Java.Lang.Exception
    {
        public KeyStoreException(string message) : base(message)
        {
        }
    }
}

namespace Javax.Crypto
{
    public interface ISecretKey : Java.Security.IKey
    {
    }
}

namespace Javax.Crypto.Spec
{
    public class SecretKeySpec : Java.Lang.Object, Javax.Crypto.ISecretKey
    {
        readonly byte[] key;

        public SecretKeySpec(byte[] key, string algorithm)
        {
            this.key = (byte[])key.Clone();
        }

        public byte[] GetEncoded() => (byte[])key.Clone();
    }
}
