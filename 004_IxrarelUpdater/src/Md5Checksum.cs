/*
 * Computes the MD5 digest of a file's contents once, at construction, and compares it as lowercase
 * hex with expected hash strings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Ixrarel.Windows.Logger;
namespace Ixrarel.Updater
{
    /// <summary>
    /// Calculates the hash for a file.
    /// </summary>
    public class Md5Checksum
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(Md5Checksum));
        private readonly byte[] _checksum;

        public Md5Checksum(string filename)
        {
            // Starts as an empty array. If the file is missing or reading fails, the object still
            // exists and ToString yields no hex digits.
            _checksum = new byte[0];

            try
            {
                using (var md5 = MD5.Create())
                using (var stream = File.OpenRead(filename))
                {
                    _checksum = md5.ComputeHash(stream);
                }
            }
            catch (FileNotFoundException)
            {
                Logger.Debug("File " + filename + " not found");
            }
            catch (Exception e)
            {
                Logger.Error("Exception when computing md5 for: " + filename, e);
            }
        }

        /// <summary>
        /// Compairs a string with the checksum
        /// </summary>
        public bool Equals(string hashValue)
        {
            if (hashValue == null) return false;
            // The comparison ignores case, so an uppercase hex hash still matches the lowercase
            // output of ToString.
            return hashValue.Equals(ToString(),StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the string representation of the checksum
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var b in _checksum)
            {
                // "x2" writes each byte as two lowercase hex digits with a leading zero. For
                // example, byte 10 becomes "0a", so 16 MD5 bytes give 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
