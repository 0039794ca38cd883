/*
 * Data context for the settings window. It exposes the product name and a caller-set plus flag,
 * and derives icon flags from whether update marker files exist in the product's folder under the
 * common application data directory. The flags are computed on every read and no change
 * notifications are raised, so bindings see a new value only when they re-read.
 */
using System;
using System.IO;
using Ixrarel.Windows.Common.Licensing;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class SettingsViewModel
    {
        private IIxrarelProductConfig _ixrarelProductConfig;

        public string ProductName => _ixrarelProductConfig.ProductName;

        public SettingsViewModel(IIxrarelProductConfig ixrarelProductConfig)
        {
            _ixrarelProductConfig = ixrarelProductConfig;
        }
        public Boolean IsTpPluss { get; set; }

        public Boolean LicensePanelStateIconVisible
        {
            get { return this.ShowDownloadIcon || this.ShowUpdatesInstalledIcon; }
        }

        public Boolean ShowDownloadIcon
        {
            get
            {
                try
                {
                    // For example, with common data at C:\ProgramData and CommonDataFolder Foo,
                    // the checked path is C:\ProgramData\Foo\DownloadedUpdates.txt; any exception
                    // yields false.
                    return File.Exists(Path.Combine($@"{Environment.GetFolderPath(
                                 Environment.SpecialFolder.CommonApplicationData)}\{
                                 _ixrarelProductConfig.CommonDataFolder}\", "DownloadedUpdates.txt"));
                }
                catch (Exception)
                {
                }

                return false;
            }
        }

        public Boolean ShowUpdatesInstalledIcon
        {
            get
            {
                try
                {
                    // SettingsWindow deletes this file when it closes after the account tab was
                    // opened, which turns this flag off.
                    return File.Exists(Path.Combine($@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\{
                                 _ixrarelProductConfig.CommonDataFolder}\", "InstalledUpdates.txt"));
                }
                catch (Exception)
                {
                }

                return false;
            }
        }
    }
}
