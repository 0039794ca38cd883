/*
 * Keeps a count of failed patch runs under a fixed key in HKEY_LOCAL_MACHINE and reports when the
 * count reaches a configurable limit. IncreaseFailedRunsCounter adds one, ResetFailedRunsCounter
 * sets it to zero, and ShouldGiveUp compares it with the GiveUpDaysCount app setting. Each method
 * creates the key before opening it, and registry or parsing errors are swallowed rather than
 * thrown.
 */
using System;
using Ixrarel.Windows.Logger;
using Microsoft.Win32;
namespace Ixrarel.Updater
{
    public class PatchRegistryHelper
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(PatchRegistryHelper));
        private const string UpdaterRegistryKey = @"Software\Ixrarel AS\IxrarelUpdater";
        public const string FailedPatchesValueName = @"FailedPatchesCounter";

        private static int GetGiveUpDaysCount()
        {
            // The default of 10 stays when the setting is absent or empty, or when int.Parse
            // throws into the empty catch.
            var giveUpDaysCount = 10;
            try
            {
                var daysCount = System.Configuration.ConfigurationManager.AppSettings["GiveUpDaysCount"];
                if (!string.IsNullOrEmpty(daysCount))
                {
                    giveUpDaysCount = int.Parse(daysCount);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return giveUpDaysCount;
        }

        public static bool ShouldGiveUp()
        {
            // Creates the key if it is missing, so the writable OpenSubKey that follows can find
            // it.
            Registry.LocalMachine.CreateSubKey(UpdaterRegistryKey);

            var registry = Registry.LocalMachine.OpenSubKey(UpdaterRegistryKey, true);
            if (registry != null)
            {
                try
                {
                    // If the value has not been written yet, GetValue returns null and ToString
                    // throws, so the method returns false. With the default limit, a counter of 10
                    // gives true and 9 gives false.
                    var runs = int.Parse(registry.GetValue(FailedPatchesValueName).ToString());
                    if (runs >= GetGiveUpDaysCount())
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public static void ResetFailedRunsCounter()
        {
            try
            {
                Logger.Debug("Reseting failed runs counter.");
                Registry.LocalMachine.CreateSubKey(UpdaterRegistryKey);
                var registry = Registry.LocalMachine.OpenSubKey(UpdaterRegistryKey, true);
                registry?.SetValue(FailedPatchesValueName, 0);
            }
            catch (Exception)
            {
                //ignored
            }
        }

        public static void IncreaseFailedRunsCounter()
        {
            try
            {
                Logger.Debug("Increasing failed runs counter");
                Registry.LocalMachine.CreateSubKey(UpdaterRegistryKey);
                var registry = Registry.LocalMachine.OpenSubKey(UpdaterRegistryKey, true);
                if (registry != null)
                {
                    // A missing value reads as 0, so the first failure stores 1.
                    var value = int.Parse(registry.GetValue(FailedPatchesValueName, 0).ToString());
                    Logger.Debug("Setting value: " + (value + 1)); 
                    registry.SetValue(FailedPatchesValueName, (value + 1)); // incremented by 1
                }
            }
            catch (Exception)
            {
                //ignored
            }
        }
    }
}
