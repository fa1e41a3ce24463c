/*
 * Encrypts text with a password and decrypts it again, and turns any failure into
 * EncryptionException. EncryptString draws a fresh salt and IV, gets two keys from DeriveKeys,
 * encrypts the UTF-8 bytes and appends a MAC. DecryptString splits the Base64 bytes back into
 * those fields, derives the keys again from the stored salt, and checks the MAC before it decrypts
 * anything.
 */
using OutlookAddIn1.Exceptions;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace OutlookAddIn1.Utilities
{
    /// <summary>
    /// Password-based encryption of local files (the address book): AES-256-CBC with keys derived
    /// from the password and a random salt (PBKDF2, SHA-256), and an HMAC-SHA256 over salt, IV and
    /// cipher text, so a wrong password or damaged text is detected and raises EncryptionException.
    /// Text format: Base64(salt | IV | cipher text | HMAC).
    /// </summary>
    public static class EncryptUtil
    {
        /// <summary>
        /// The salt and IV take 32 bytes before the cipher text and the MAC takes 32 after it. For
        /// example, 5 plain bytes pad to one 16-byte block, giving 80 bytes, which is 108 Base64
        /// characters. Changing any of these constants makes text encrypted earlier unreadable.
        /// </summary>
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int KeySize = 32;
        private const int MacSize = 32;
        private const int Iterations = 10000;

        public static string EncryptString(string plainText, string password)
        {
            try
            {
                byte[] salt = RandomBytes(SaltSize);
                byte[] iv = RandomBytes(IvSize);
                // A new salt on every call gives new keys each time, so encrypting the same text
                // twice with one password gives different output.
                DeriveKeys(password, salt, out byte[] encryptionKey, out byte[] macKey);

                byte[] cipherText;
                using (Aes aes = Aes.Create())
                using (ICryptoTransform encryptor = aes.CreateEncryptor(encryptionKey, iv))
                {
                    byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                    // Aes.Create defaults to CBC with PKCS7 padding, so the cipher text is the
                    // plain text rounded up to the next multiple of 16 bytes. It gains a whole
                    // extra block when it is already a multiple.
                    cipherText = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                }

                byte[] body = salt.Concat(iv).Concat(cipherText).ToArray();
                using (HMACSHA256 hmac = new HMACSHA256(macKey))
                {
                    return Convert.ToBase64String(body.Concat(hmac.ComputeHash(body)).ToArray());
                }
            }
            catch (Exception e)
            {
                throw new EncryptionException("Failed to encrypt text: " + e.Message, e);
            }
        }

        public static string DecryptString(string encryptedText, string password)
        {
            try
            {
                byte[] data = Convert.FromBase64String(encryptedText);
                // This only ensures the fixed fields are present. Input with no cipher bytes
                // passes here, then fails at the MAC or AES step and is wrapped in the same way.
                if (data.Length < SaltSize + IvSize + MacSize)
                {
                    throw new CryptographicException("Encrypted text is too short.");
                }

                byte[] salt = data.Take(SaltSize).ToArray();
                byte[] iv = data.Skip(SaltSize).Take(IvSize).ToArray();
                byte[] body = data.Take(data.Length - MacSize).ToArray();
                byte[] mac = data.Skip(data.Length - MacSize).ToArray();
                DeriveKeys(password, salt, out byte[] encryptionKey, out byte[] macKey);

                using (HMACSHA256 hmac = new HMACSHA256(macKey))
                {
                    byte[] expectedMac = hmac.ComputeHash(body);
                    int difference = 0;
                    // All 32 bytes are compared without stopping at the first mismatch.
                    for (int i = 0; i < MacSize; i++)
                    {
                        difference |= expectedMac[i] ^ mac[i];
                    }
                    // A wrong password gives a different MAC key, so it is caught here before AES
                    // runs, rather than as garbled text or a padding error.
                    if (difference != 0)
                    {
                        throw new CryptographicException("Wrong password or damaged encrypted text.");
                    }
                }

                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(encryptionKey, iv))
                {
                    int offset = SaltSize + IvSize;
                    byte[] plainBytes = decryptor.TransformFinalBlock(body, offset, body.Length - offset);
                    return Encoding.UTF8.GetString(plainBytes);
                }
            }
            catch (Exception e)
            {
                // Base64 format errors, the checks above and AES errors all end up here, with the
                // original error kept as the inner exception.
                throw new EncryptionException("Failed to decrypt text: " + e.Message, e);
            }
        }

        private static void DeriveKeys(string password, byte[] salt, out byte[] encryptionKey, out byte[] macKey)
        {
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, Iterations, HashAlgorithmName.SHA256))
            {
                // One 64-byte PBKDF2 output is split in two: the first 32 bytes form the AES-256
                // key and the last 32 the HMAC key.
                byte[] keys = pbkdf2.GetBytes(KeySize + MacSize);
                encryptionKey = keys.Take(KeySize).ToArray();
                macKey = keys.Skip(KeySize).ToArray();
            }
        }

        private static byte[] RandomBytes(int size)
        {
            byte[] bytes = new byte[size];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return bytes;
        }
    }
}
