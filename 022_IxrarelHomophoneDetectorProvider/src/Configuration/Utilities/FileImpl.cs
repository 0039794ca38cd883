/*
 * Implements IFile by passing the path straight to File.Exists.
 */
using System.IO;

namespace Ixrarel.HomophoneDetectorProvider.Configuration.Utilities
{
    internal class FileImpl : IFile
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }
    }
}
