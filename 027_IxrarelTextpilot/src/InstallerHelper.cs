/*
 * Supplies installer-time hooks for the application by overriding members of an installer base
 * class: a fixed product name, a copy step for per-user encrypted wordlists and a step that
 * removes word-processor integrations. CopyOldUserWordlists looks in a fixed per-user folder under
 * roaming application data and copies any ".enc" files into a shared "tmp" folder beside it.
 * RemoveMsspIntegrations undoes the Office integration first and the OpenOffice integration
 * second. Neither method catches exceptions.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Textpilot
{
    /// <summary>
    /// RunInstaller(true) marks this type as the assembly's installer for
    /// System.Configuration.Install tooling, and ComVisible(false) keeps it out of COM
    /// registration.
    /// </summary>
    [RunInstaller(true)]
    [ComVisible(false)]
    class InstallerHelper : InstallerHelperBase
    {
        public override string ProductName
        {
            get { return "Textpilot3"; }
        }

        public override void CopyOldUserWordlists()
        {
            // Despite the variable name, this is the roaming application data folder, not the
            // Documents folder.
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The source folder is keyed by the current Windows user name, so each user only ever
            // picks up their own "*.enc" files.
            var oldUserEncryptedDictionaryFiles = FileOperationHelper.GetFilesInFolder(
                Path.Combine(documentsPath, "Textpilot", "users", "group", Environment.UserName), "*.enc");

            // Returning here means the tmp folder is created only when there is at least one file
            // to copy.
            if (oldUserEncryptedDictionaryFiles.Length == 0) return;

            var tmpFolderPathForEncryptedWordlists = Path.Combine(documentsPath, "Textpilot", "tmp");
            if (!Directory.Exists(tmpFolderPathForEncryptedWordlists))
                Directory.CreateDirectory(tmpFolderPathForEncryptedWordlists);

            foreach (var oldUserEncryptedDictionaryFile in oldUserEncryptedDictionaryFiles)
            {
                // Copies keep their file names and overwrite=true replaces existing files, so
                // running the step again refreshes the earlier copies instead of throwing.
                oldUserEncryptedDictionaryFile.CopyTo(Path.Combine(tmpFolderPathForEncryptedWordlists, oldUserEncryptedDictionaryFile.Name), true);
            }
        }

        public override void RemoveMsspIntegrations()
        {
            // If the Office deintegration throws, the OpenOffice deintegration below never runs.
            var msspIntegrationHelper = new MsspIntegrationHelper();
            msspIntegrationHelper.DeintegrateCsapiWithOffice();
            var openOfficeIntegrationHelper = new OpenOfficeIntegrationHelper();
            openOfficeIntegrationHelper.DeintegrateWithOpenOffice();
        }
    }
}
