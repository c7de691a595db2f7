/*
 * Decrypts a Base64 string with DES and returns the plaintext as text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace obdeTor
{
    public class Encryption
    {
        /// <summary>
        /// The key string becomes bytes through the system's default ANSI code page, and those same
        /// bytes serve as both the DES key and the IV, so the key must encode to exactly 8 bytes.
        /// Null or empty input throws ArgumentNullException before any decoding.
        /// </summary>
        public static string DecryptDES(string cryptedString, string key)
        {
            try
            {
                if (string.IsNullOrEmpty(cryptedString))
                    throw new ArgumentNullException("The string which needs to be decrypted can not be null.");
                using (DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider())
                using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cryptedString)))
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateDecryptor(ConvertToBytes(key), ConvertToBytes(key)), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(cryptoStream))
                    return reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static byte[] ConvertToBytes(string value)
        {
            return Encoding.Default.GetBytes(value);
        }
    }
}
