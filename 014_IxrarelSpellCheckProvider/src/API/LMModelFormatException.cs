using System;
using System.Linq;

namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Thrown when a file newly loaded from disk turns out not to be the expected type of file
    /// (i.e., file version does not match the corresponding property on a version object).
    /// </summary>
    public class LMModelFormatException : Exception
    {
        /// <summary>
        /// Construct the exception.
        /// </summary>
        /// <param name="expectedVersion">File version that was expected</param>
        /// <param name="foundVersion">File version found</param>
        public LMModelFormatException(int expectedVersion, int foundVersion, string message) : base(message)
        {
            ExpectedVersion = expectedVersion;
            FoundVersion = foundVersion;
        }
        /// <summary>
        /// The version that was expected
        /// </summary>
        public int ExpectedVersion
        {
            get;
            private set;
        }
        /// <summary>
        /// Version that was found in the file.
        /// </summary>
        public int FoundVersion
        {
            get;
            private set;
        }
    }
}
