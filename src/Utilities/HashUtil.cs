/*
 * Hashes text to 128 lower-case hex characters: the UTF-8 bytes go through SHA-512, and each of
 * the 64 digest bytes is written as two hex digits.
 */
using System.Security.Cryptography;
using System.Text;

namespace OutlookAddIn1.Utilities
{
    public static class HashUtil
    {
        /// <summary>
        /// SHA-512 of the UTF-8 text, as lower-case hex.
        /// </summary>
        public static string GetSha512Hash(string text)
        {
            using (SHA512 sha512 = SHA512.Create())
            {
                byte[] hash = sha512.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    // "x2" pads to two digits, so byte 0x0a gives "0a" and the length stays fixed.
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
