using System;
using System.IO;

namespace Ixrarel.Windows.Common.Storage {

    /// <summary>
    /// Paths under the current user's roaming application data folder. Directories are not created
    /// here.
    /// </summary>
    internal class AppDataPathHelper {

        /// <summary>
        /// Returns the full file path to a file inside the user's application data folder
        /// </summary>
        /// <param name="directory">The subdirectory of the application data folder</param>
        /// <param name="fileName">The name of the file</param>
        /// <returns>The full path to a file</returns>
        public static string GetAppDataPath(string directory, string fileName)
        {            
            // Both slash kinds in directory become the platform separator, so "a/b" and "a\\b"
            // give the same path. fileName is not normalized. If either part is rooted,
            // Path.Combine drops the parts before it.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), directory.Replace('\\',Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar) , fileName);
        }
    }
}
