/*
 * Asks the user a yes/no question only when .enc files are in the product's tmp folder under
 * AppData, and returns true only for a Yes answer.
 */
using Ixrarel.Windows.Common.Dialogs;

using System;
using System.IO;
using System.Windows;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    public static class RoutineHelper
    {
        public static bool IsImportWordlistsSelected(string messageBoxText, IIxrarelProductConfig config)
        {
            bool isImportWordlistSelected = false;

            // The folder is <ApplicationData>\<ProductName>\tmp. If it is missing or holds no .enc
            // file, no dialog appears and false is returned.
            var tmpFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), config.ProductName, "tmp");
            var tmpfiles = FileOperationHelper.GetFilesInFolder(tmpFolderPath, "*.enc");
            if (tmpfiles.Length > 0)
            {
                var readEnvisionWordlistsResult = MessageDialogWithCheckbox.Show(messageBoxText, config, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                isImportWordlistSelected = readEnvisionWordlistsResult == MessageBoxResult.Yes;
            }
            return isImportWordlistSelected;
        }
    }
}
