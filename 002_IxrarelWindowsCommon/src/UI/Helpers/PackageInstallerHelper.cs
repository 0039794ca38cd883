/*
 * Finds packages that the user's product-variant claims call for but that are missing locally, and
 * asks a separate installer service over a named pipe to install each one. Locally installed
 * packages are the subkeys of the HKLM key named by RegistryPartialKey. ProductVariantDisplayInfo
 * maps each claim value to a package ID using the product config. InstallMissingLanguagePacks runs
 * this check under a static re-entry flag. InstallMissingPackagesAndShowMessageWhenDone wraps it
 * in a task that may end with a dialog, and GetInstalledDemoLanguages reuses the same registry
 * scan.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using Ixrarel.Authorization.Client;
using Ixrarel.Authorization.Common.DTO;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Logger;
using Microsoft.Win32;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    /// <summary>
    /// This is UI dependent helper for installing missing packages 
    /// that are allowed by users claims.
    /// </summary>
    public class PackageInstallerHelper
    {
        public PackageInstallerHelper(IIxrarelProductConfig ixrarelProductConfig)
        {
            _claimsManager = new ClaimsManager();
            _ixrarelProductConfig = ixrarelProductConfig;
        }
        public PackageInstallerHelper(IIxrarelProductConfig ixrarelProductConfig, ClaimsManager claimsManager)
        {
            _claimsManager = claimsManager;
            _ixrarelProductConfig = ixrarelProductConfig;
        }

        readonly IIxrarelProductConfig _ixrarelProductConfig;
        readonly ClaimsManager _claimsManager;
        /// <summary>
        /// RegistryPartialKey is relative to HKLM, the form OpenSubKey takes, while RegistryBaseKey
        /// names the same location as the full path Registry.GetValue takes. GetLocalPackages
        /// spells that prefix out inline instead of using RegistryBaseKey.
        /// </summary>
        public const string RegistryPartialKey = @"Software\Ixrarel AS";
        public const string RegistryBaseKey = @"HKEY_LOCAL_MACHINE\Software\Ixrarel AS";

        private static readonly ILogger Logger = Windows.Logger.Logger.Current.Get(typeof(PackageInstallerHelper));

        /// <summary>
        /// Lists every subkey under HKLM\Software\Ixrarel AS as an installed package, with the
        /// subkey name as the product ID. Returns an empty list when that key is absent.
        /// </summary>
        List<ProductForUpdate> GetLocalPackages()
        {
            RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(RegistryPartialKey);
            if (baseKey == null)
            {
                return new List<ProductForUpdate>();
            }
            var localPackages = baseKey.GetSubKeyNames().Select(name =>
            {
                string keyName = $@"HKEY_LOCAL_MACHINE\Software\Ixrarel AS\{name}";

                // When the subkey has no Version value, Registry.GetValue returns the given
                // default, a single space.
                return new ProductForUpdate
                {
                    Product = name,
                    Version = (string)Registry.GetValue(keyName, "Version", " "),
                    ActivationCode = string.Empty
                };
            }).ToList();
            return localPackages;
        }

        /// <summary>
        /// Static, so one flag guards every instance in the process.
        /// </summary>
        private static bool PackageInstallationInProgress { get; set; }

        /// <summary>
        /// Installs language packages for Ixrarel products variants where user has active licence (with respect to activeProductVariants).
        /// </summary>
        /// <returns>Returns true if some package installer has been launched.</returns>
        public bool InstallMissingLanguagePacks()
        {
            // A call made while another is running returns false at once instead of waiting, even
            // if the running call goes on to launch installers.
            if (PackageInstallationInProgress)
            {
                return false;
            }

            bool result = false;
            PackageInstallationInProgress = true;
            // The finally clears the flag even when the claim lookup or the registry scan throws,
            // and the exception still reaches the caller.
            try
            {
            var activeProductVariants = _claimsManager.GetIxrarelClaims("ixrarel.productvariant");
            // Read once before the loop, so two claims that map to the same missing ID each call
            // InstallPackage.
            List<ProductForUpdate> _localPackages = GetLocalPackages();
            foreach (var activeProductVariantClaim in activeProductVariants)
            {
                Logger.Debug($@"InstallMissingLanguagePacks. Checking if we need to install something for {activeProductVariantClaim.Value} claim.");
                ProductVariantDisplayInfo variantDisplayInfo = new ProductVariantDisplayInfo(activeProductVariantClaim.Value, activeProductVariants, _ixrarelProductConfig);
                // A null or empty ID means the claim maps to no package, so it is skipped.
                var productPackageId = variantDisplayInfo.GetClaimToPackageId();
                if (!string.IsNullOrEmpty(productPackageId))
                {
                    Logger.Debug($@"InstallMissingLanguagePacks. Related product package ID: {productPackageId}");
                    // Package should be installed, but is not installed
                    if (_localPackages.All(p => p.Product != productPackageId))
                    {
                        Logger.Debug($@"InstallMissingLanguagePacks. InstallPackage started");
                        InstallPackage(productPackageId);
                        Logger.Debug($@"InstallMissingLanguagePacks. InstallPackage finished");
                        // Set whatever InstallPackage reports, so true means an install was
                        // requested, not that it succeeded.
                        result = true;
                    }
                }
            }

            }
            finally
            {
                PackageInstallationInProgress = false;
            }
            return result;
        }

        public System.Threading.Tasks.Task<bool> InstallMissingPackagesAndShowMessageWhenDone(bool forceMessageShow = false)
        {
            // Runs in a task from Task.Factory.StartNew, so the caller does not wait on the pipe
            // calls.
            return System.Threading.Tasks.Task<bool>.Factory.StartNew(() =>
            {
                var result = InstallMissingLanguagePacks();
                // Example: with forceMessageShow false and nothing missing, result is false, no
                // dialog appears and the task ends with false. With forceMessageShow true, the
                // dialog shows either way.
                if (forceMessageShow || result)
                {
                    MessageDialogWithCheckbox.Show(string.Format(TranslationSource.Instance["MsgBox_PackageInstallationFinished"], _ixrarelProductConfig.ProductName), _ixrarelProductConfig, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }

                return result;
            });
        }

        public List<CultureInfo> GetInstalledDemoLanguages()
        {
            var productVariants = GetLocalPackages()
                                  .Where(p => ProductVariantDisplayInfo.IsMainProduct(p.Product))
                                  .Select(p => p.Product)
                                  .ToList();

            ProductVariantDisplayInfo displayInfo = new ProductVariantDisplayInfo(_ixrarelProductConfig);
            return displayInfo.MapProductPackagesToLanguages(productVariants);
        }

        public bool InstallPackage(string packageName)
        {
            bool result = false;
            try
            {
                // Both timeouts are TimeSpan.MaxValue, so the call waits as long as the installer
                // service takes.
                NetNamedPipeBinding netNamedPipeBinding = new NetNamedPipeBinding() { SendTimeout = TimeSpan.MaxValue, ReceiveTimeout = TimeSpan.MaxValue };
                var cf = new ChannelFactory<Licensing.IPackagesInstaller>(netNamedPipeBinding, new EndpointAddress("net.pipe://localhost/IxrarelPackageInstaller"));
                // Any failure, including no service listening on the pipe, is logged and leaves
                // the result false.
                result = cf.CreateChannel().InstallPackage(packageName);
                Logger.Debug($@"Install package { packageName} result: {result}");
            }
            catch (Exception e)
            {
                Logger.Error($@"Exception when asking updater to install package {packageName}", e);
            }

            return result;
        }
    }
}
