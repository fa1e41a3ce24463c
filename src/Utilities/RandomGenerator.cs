using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace OutlookAddIn1.Utilities
{
    /// <summary>Random names and transfer ids, from a cryptographic random source.</summary>
    public static class RandomGenerator
    {
        private const string CHARACTERS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>Length of a transfer id; the restore id found in a sent mail is read as 25 characters.</summary>
        private const int TRANSFER_ID_LENGTH = 25;

        public static string RandomFileName()
        {
            return Path.GetRandomFileName();
        }

        public static string GenerateTransferId()
        {
            var id = new StringBuilder(TRANSFER_ID_LENGTH);
            var buffer = new byte[1];
            using (var random = RandomNumberGenerator.Create())
            {
                while (id.Length < TRANSFER_ID_LENGTH)
                {
                    random.GetBytes(buffer);
                    // Bytes past the last whole multiple of the alphabet are skipped, so every character is equally likely.
                    if (buffer[0] < 256 - (256 % CHARACTERS.Length))
                        id.Append(CHARACTERS[buffer[0] % CHARACTERS.Length]);
                }
            }
            return id.ToString();
        }
    }
}
