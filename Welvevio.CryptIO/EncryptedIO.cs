/*
 * Encrypts strings with RC2 under one static key and IV that every method shares, either into
 * files in the user's isolated store or into in-memory byte arrays, and converts those arrays to
 * and from hex text. WriteData and ReadData are a pair: text is turned into UTF-8 bytes and
 * encrypted into a file, then decrypted back in full. Encrypt and Decrypt do the same through a
 * MemoryStream, and ByteString and StringBytes let the ciphertext be kept as a string.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;

namespace Welvevio.CryptIO
{
    /// <summary>
    /// Utility library for storing data, encrytped on a client hard drive.
    /// </summary>
    public class EncryptedIO
    {
        /// <summary>
        /// No instances are made; every member is static.
        /// </summary>
        private EncryptedIO()
        {
            
        }

        /// <summary>
        /// The 8 bytes match RC2's 64-bit block. Data can be read back only with the same key and
        /// IV bytes that were used to write it.
        /// </summary>
        static byte[] iv = new byte[8];
        static byte[] key = new byte[16];

        /// <summary>
        /// Writing and reading both use UTF-8, so non-ASCII text survives a round trip.
        /// </summary>
        public static Encoding Encoding
        {
            get
            {
                return new UTF8Encoding();
            }
        }
        /// <summary>
        /// GetFileNames treats the name as a search pattern, so a name with wildcards counts as
        /// existing if any file matches it.
        /// </summary>
        private static bool FileExists(IsolatedStorageFile isoStore, string filename)
        {
            return isoStore.GetFileNames(filename).Length > 0;
        }

        private static IsolatedStorageFile GetIsoStore()
        {
            // The store is isolated by user, assembly and application domain, so another assembly
            // or domain gets a different store and cannot see these files.
            return IsolatedStorageFile.GetStore(
                    IsolatedStorageScope.User |
                    IsolatedStorageScope.Assembly |
                    IsolatedStorageScope.Domain,
                    null, null);
        }

        /// <summary>
        /// Reads encrypted, string data from the local hard drive
        /// </summary>
        public static string ReadData(string filename)
        {
            using (var storage = GetIsoStore())
            {
                // A missing file gives an empty string instead of an exception, which looks the
                // same as a file written with empty data.
                if (!FileExists(storage, filename))
                    return string.Empty;

                var cryptProvider = new RC2CryptoServiceProvider();
                var decryptor = cryptProvider.CreateDecryptor(key, iv);

                using (var stream = new IsolatedStorageFileStream(filename, FileMode.Open, storage))
                {
                    var cryptStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read);

                    var reader = new StreamReader(cryptStream);
                    string data = reader.ReadToEnd();
                    reader.Close();
                    cryptStream.Close();

                    return data;
                }
            }
        }

        /// <summary>
        /// Writes encrypted, string data to the local hard drive
        /// </summary>
        public static void WriteData(string filename, string data)
        {
            using (var storage = GetIsoStore())
            {
                var cryptProvider = new RC2CryptoServiceProvider();
                var encryptor = cryptProvider.CreateEncryptor(key, iv);

                // FileMode.Create overwrites any existing file.
                using (var stream = new IsolatedStorageFileStream(filename, FileMode.Create, storage))
                {
                    var cryptStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write);

                    var bytes = Encoding.GetBytes(data);
                    cryptStream.Write(bytes, 0, bytes.Length);
                    // Closing writes the final padded block. Without it, the last block would be
                    // missing and the file could not be decrypted.
                    cryptStream.Close();
                }
            }
        }

        public static byte[] Encrypt(string value)
        {
            var cryptoProvider = new RC2CryptoServiceProvider();
            var encryptor = cryptoProvider.CreateEncryptor(key, iv);

            var mem = new MemoryStream();
            var cryptStream = new CryptoStream(mem, encryptor, CryptoStreamMode.Write);

            var data = Encoding.GetBytes(value);
            cryptStream.Write(data, 0, data.Length);
            // This writes the padding, so the ciphertext grows to the next multiple of 8. A 5-byte
            // string gives 8 bytes, and an 8-byte string gives 16.
            cryptStream.FlushFinalBlock();

            return mem.ToArray();
        }

        public static string Decrypt(byte[] value)
        {
            var cryptoProvider = new RC2CryptoServiceProvider();
            var decryptor = cryptoProvider.CreateDecryptor(key, iv);

            var mem = new MemoryStream(value);
            var cryptStream = new CryptoStream(mem, decryptor, CryptoStreamMode.Read);

            // Padding only adds bytes, so the plaintext always fits in a buffer as long as the
            // ciphertext. The loop keeps reading because Read may return fewer bytes than asked.
            var data = new byte[value.Length];
            int total = 0;
            int read;
            while ((read = cryptStream.Read(data, total, data.Length - total)) > 0)
                total += read;

            return Encoding.GetString(data, 0, total);
        }

        public static string ByteString(byte[] buffer)
        {
            StringBuilder bytesbuilder = new StringBuilder();
            for (int i = 0; i < buffer.Length; i++)
                bytesbuilder.Append(buffer[i].ToString("X2"));

            return bytesbuilder.ToString();
        }

        public static byte[] StringBytes(string s)
        {
            // An odd last character is dropped. "0AFF" gives {10, 255}, and a pair that is not hex
            // throws a FormatException.
            var data = new byte[s.Length / 2];
            for (int i = 0; i < s.Length / 2; i++)
            {
                data[i] = byte.Parse(s.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return data;
        }
    }
}
