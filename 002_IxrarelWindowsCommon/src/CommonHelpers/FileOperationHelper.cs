/*
 * Lists the files matching a pattern in a folder, returning an empty array instead of throwing
 * when the folder does not exist.
 */
using System.IO;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    public class FileOperationHelper
    {
        public static FileInfo[] GetFilesInFolder(string tmpDirPath, string serchPattern = "*.*")
        {
            if (Directory.Exists(tmpDirPath))
            {
                var tmpDir = new DirectoryInfo(tmpDirPath);
                return tmpDir.GetFiles(serchPattern);
            }
            return new FileInfo[] { };
        }
    }
}
