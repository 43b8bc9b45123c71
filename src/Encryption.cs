/*
 * Converts text to Base64 AES ciphertext and back. Both the AES key and the IV come from the key
 * string through PBKDF2 (Rfc2898DeriveBytes) over a fixed salt, so one key string always yields
 * the same key and IV. Equal text and key therefore give equal output, and decryption needs
 * nothing but the key string used to encrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BelviDex
{
    /// <summary>
    /// Encrypts the saved code (data.psc): AES with key and IV derived from the key string, the
    /// text as UTF-8 and the result as Base64.
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// Both directions share this salt; changing it stops any earlier output from decrypting.
        /// </summary>
        private static readonly byte[] salt = Encoding.ASCII.GetBytes("BelviDex-data.psc");

        private static SymmetricAlgorithm CreateAes(string key)
        {
            Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(key, salt);
            Aes aes = Aes.Create();
            // The key takes the first 32 derived bytes and the IV the next 16, so this order and
            // these lengths must match on both sides.
            aes.Key = derive.GetBytes(32);
            aes.IV = derive.GetBytes(16);
            return aes;
        }

        public static string EncryptString(string text, string key)
        {
            using (SymmetricAlgorithm aes = CreateAes(key))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string DecryptString(string cipherText, string key)
        {
            using (SymmetricAlgorithm aes = CreateAes(key))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                // Input that is not Base64 throws FormatException here, before any decryption
                // runs.
                byte[] cipher = Convert.FromBase64String(cipherText);
                // With a wrong key, the final block usually fails its padding check and throws
                // CryptographicException.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
