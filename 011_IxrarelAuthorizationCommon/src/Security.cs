/*
 * Hashes text with SHA-256 over its UTF-8 bytes and returns the 32-byte digest as a 44-character
 * Base64 string.
 */
using System;
using System.Text;

namespace Ixrarel.Authorization.Common
{
    public class Security
    {
        public static string Sha256(string input)
        {
            // Null, empty or whitespace-only input returns an empty string instead of a hash.
            if (String.IsNullOrWhiteSpace(input))
            {
                return String.Empty;
            }

            using (System.Security.Cryptography.SHA256 shaM = System.Security.Cryptography.SHA256.Create())
            {
                var inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
                return Convert.ToBase64String(shaM.ComputeHash(inputBytes));
            }
        }
    }
}
