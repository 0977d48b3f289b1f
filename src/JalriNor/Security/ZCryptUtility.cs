/*
 * Encrypts a string with AES. The key comes from the password through PBKDF2 with SHA-256, 10000
 * iterations and a fresh 16-byte random salt, giving 32 bytes. The result is base64 of salt, IV
 * and cipher text. Decryption reads the salt and the IV back from the front of the data, derives
 * the same key and decrypts the rest. Both directions share DeriveKey and the size constants, so
 * changing any of them makes text written earlier undecryptable.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JalriNor.Security
{
    /// <summary>
    /// Password-based string encryption (AES, key derived from the password with a random salt)
    /// to base64 text and back. The text holds salt, IV and cipher text in that order.
    /// </summary>
    public static class ZCryptUtility
    {
        private const int _saltSize = 16;
        private const int _keySize = 32;
        private const int _iterations = 10000;

        public static string EncryptStrBase64(string text, string password)
        {
            var salt = RandomNumberGenerator.GetBytes(_saltSize);
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(password, salt);
                // A new IV and salt on every call mean the same text and password give different
                // output each time.
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(salt, 0, salt.Length);
                    output.Write(aes.IV, 0, aes.IV.Length);
                    // The CryptoStream has to be disposed before output.ToArray so the final
                    // padded block is written. ToArray still works on the MemoryStream it closes.
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        // Null text is encrypted as the empty string, so it decrypts to "" and not
                        // null.
                        var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Throws when the text was not made by EncryptStrBase64 with the same password.
        /// </summary>
        public static string DecryptStrBase64(string base64, string password)
        {
            var data = Convert.FromBase64String(base64);
            using (var aes = Aes.Create())
            {
                var salt = new byte[_saltSize];
                Array.Copy(data, 0, salt, 0, _saltSize);
                // The IV length is the block size in bytes: 128 bits gives 16, matching what
                // GenerateIV wrote. The cipher text therefore starts at offset 16 + 16 = 32.
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, _saltSize, iv, 0, iv.Length);
                aes.Key = DeriveKey(password, salt);
                aes.IV = iv;
                var offset = _saltSize + iv.Length;
                using (var input = new MemoryStream(data, offset, data.Length - offset))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static byte[] DeriveKey(string password, byte[] salt)
        {
            // A null password is treated as empty here, the same way in both directions.
            return Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, salt, _iterations, HashAlgorithmName.SHA256, _keySize);
        }
    }
}
