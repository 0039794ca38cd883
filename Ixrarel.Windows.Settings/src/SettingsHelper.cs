using System;
using System.IO;
using System.IO.Compression;

namespace Ixrarel.Windows.Settings
{
    public static class SettingsHelper
    {
        /// <summary>
        /// The path of a file in the settings folder under the user's application data; the
        /// folder is created. An empty file name gives the folder itself.
        /// </summary>
        public static string GetAppDataPath(string settingsPath, string fileName)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), settingsPath);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Packs every file of the settings folder, with its subfolders, into one export file.
        /// </summary>
        public static void ExportSettings(string exportFile, string settingsFolder)
        {
            if (File.Exists(exportFile))
                File.Delete(exportFile);
            ZipFile.CreateFromDirectory(settingsFolder, exportFile);
        }

        /// <summary>
        /// Unpacks an export file into a new temporary folder and copies its files over those of
        /// the settings folder. Returns the temporary folder, for the caller to remove.
        /// </summary>
        public static string ImportSettings(string exportFile, string settingsFolder)
        {
            var tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            ZipFile.ExtractToDirectory(exportFile, tempFolder);
            foreach (var file in Directory.GetFiles(tempFolder, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(settingsFolder, file.Substring(tempFolder.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            return tempFolder;
        }

        public static void RemoveFolderWithFiles(string folder)
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
