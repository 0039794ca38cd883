/*
 * Abstracts the file-existence check so callers can supply their own implementation.
 */
namespace Ixrarel.HomophoneDetectorProvider.Configuration.Utilities
{
    public interface IFile
    {
        bool Exists(string path);
    }
}
