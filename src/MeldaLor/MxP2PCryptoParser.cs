/*
 * Encrypts and decrypts text as base64 strings, with createCipher deriving the AES key and IV from
 * a password and salt. Both methods derive the same key and IV from the same inputs, so
 * decryptData reverses encryptData only when given the identical password and salt. Failures are
 * logged and return an empty string, so an empty result can mean either empty input or an error.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace MeldaLor
{
    // AES-256-CBC (PKCS7) with key and IV derived from password + salt by PBKDF2-SHA256; cipher text is base64
    internal static class MxP2PCryptoParser
    {
        private const int KEY_SIZE = 32;
        private const int IV_SIZE = 16;
        private const int ITERATIONS = 10000;

        private static Aes createCipher(string pwd, string salt)
        {
            // One PBKDF2 call yields 48 bytes: the first 32 become the key and the next 16 the IV.
            // A null password or salt is treated as empty.
            byte[] keyIv = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(pwd ?? string.Empty), Encoding.UTF8.GetBytes(salt ?? string.Empty), ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE + IV_SIZE);
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = keyIv.AsSpan(0, KEY_SIZE).ToArray();
            aes.IV = keyIv.AsSpan(KEY_SIZE, IV_SIZE).ToArray();
            return aes;
        }

        public static string encryptData(string text, string pwd, string salt)
        {
            try
            {
                using (Aes aes = createCipher(pwd, salt))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    // Even empty text produces one full padded block, so a successful call never
                    // returns an empty string.
                    return Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return string.Empty;
        }

        public static string decryptData(string text, string pwd, string salt, bool trimNullChars)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return string.Empty;
                }
                if (trimNullChars)
                {
                    // Strips NULs, spaces and line breaks around the base64 text before decoding;
                    // the decrypted text is then stripped of trailing NULs only.
                    text = text.Trim('\0', ' ', '\r', '\n');
                }
                using (Aes aes = createCipher(pwd, salt))
                {
                    byte[] plain = aes.DecryptCbc(Convert.FromBase64String(text), aes.IV, PaddingMode.PKCS7);
                    string result = Encoding.UTF8.GetString(plain);
                    return trimNullChars ? result.TrimEnd('\0') : result;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return string.Empty;
        }
    }
}
