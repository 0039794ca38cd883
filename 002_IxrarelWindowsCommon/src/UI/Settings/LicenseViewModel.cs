/*
 * Backs the license settings page. It resolves the licensing helper, claims manager and product
 * config from the static SettingsWindow.AppComponentContainer, which must be set up before
 * construction. From the "ixrarel.productvariant" claims it builds a de-duplicated, sorted product
 * list and caches it until refresh. It also derives the account email, icon key and localized
 * overlay texts. A language change clears the cache and raises one change event with an empty
 * name, so WPF re-reads every bound property and the list is rebuilt.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Autofac;
using Grpc.Core;
using IdentityModel.OidcClient;
using Ixrarel.Authorization.Client;
using Ixrarel.Windows.Common.Licensing;
using LicenseManager = Ixrarel.Windows.Common.Licensing.LicenseManager;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class LicenseViewModel : INotifyPropertyChanged
    {
        private readonly ILicensingHelper _licensingHelper;
        private readonly IIxrarelClaimsManager _ixrarelClaimsManager;
        private readonly IIxrarelProductConfig _ixrarelProductConfig;

        /// <summary>
        /// Null means "not built yet"; the Products getter fills it lazily and RefreshViewModel
        /// resets it.
        /// </summary>
        private ObservableCollection<ProductVariantDisplayInfo> _cachedProducts;

        public LicenseViewModel()
        {
            _licensingHelper = SettingsWindow.AppComponentContainer.Resolve<ILicensingHelper>();
            _ixrarelClaimsManager = SettingsWindow.AppComponentContainer.Resolve<IIxrarelClaimsManager>();
            _ixrarelProductConfig = SettingsWindow.AppComponentContainer.Resolve<IIxrarelProductConfig>();

            TranslationSource.Instance.PropertyChanged += LanguageChanged;
        }

        public void RefreshViewModel()
        {
            // Clearing first matters: the change event below makes bindings call the Products
            // getter again, which rebuilds only when this field is null.
            _cachedProducts = null;
            // An empty property name tells WPF that all properties changed.
            OnPropertyChanged(string.Empty);
        }

        #region Properties

        /// <summary>
        /// Case-insensitive, so "TextPilot" and "TEXTPILOT" both match.
        /// </summary>
        private bool IsTextpilot => _ixrarelProductConfig.ProductName.Equals("textpilot", StringComparison.InvariantCultureIgnoreCase);

        public ObservableCollection<ProductVariantDisplayInfo> Products
        {
            get
            {
                if (_cachedProducts == null)
                {
                    var productsTemporary = new ObservableCollection<ProductVariantDisplayInfo>();
                    var claims = _ixrarelClaimsManager.GetIxrarelClaims("ixrarel.productvariant");
                    if (IsTextpilot)
                    {
                        // For textpilot the Norwegian and English pack variants are always listed,
                        // even with no matching claim, and are added before the claim entries.
                        productsTemporary.Add(new ProductVariantDisplayInfo(_ixrarelProductConfig.NorwegianPackVariant, claims, _ixrarelProductConfig));
                        productsTemporary.Add(new ProductVariantDisplayInfo(_ixrarelProductConfig.EnglishPackVariant, claims, _ixrarelProductConfig));
                    }
                    foreach (var claim in claims)
                    {
                        productsTemporary.Add(new ProductVariantDisplayInfo(claim.Value, claim.Expiration, claims, _ixrarelProductConfig));
                    }

                    // LINQ Distinct keeps the first item of each equal group under the comparer,
                    // so a pack variant added above wins over an equal claim-based entry.
                    var uniqueArray = productsTemporary.ToArray().Distinct(new ProductVariantDisplayInfoComparer());
                    var newCachedProducts = new ObservableCollection<ProductVariantDisplayInfo>(uniqueArray.OrderBy(p => p.SortingKey));
                    _cachedProducts = newCachedProducts;
                }
                return _cachedProducts;
            }
        }

        /// <summary>
        /// A new LicenseManager is created on every read, and IsNoAccountOverlayVisible and
        /// EmailLinkLabel read it again.
        /// </summary>
        public string Email =>
            new LicenseManager(_ixrarelProductConfig).GetUsername(null);

        public string EmailLinkLabel =>
            Email + " " + TranslationSource.Instance["LicenseUC_EmailLink_Explanation"];

        public String LicenseIconKind => _licensingHelper.DeactivationActionsEnabled ? "Account" : "School";

        public string LicenseUcNoAccOverlayText2 => string.Format(TranslationSource.Instance["LicenseUC_NoAccOverlay_Text2"], _ixrarelProductConfig.ProductName);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The overlay shows when no username is found, whether null or "".
        /// </summary>
        public bool IsNoAccountOverlayVisible => string.IsNullOrEmpty(Email);
        #endregion

        #region Events

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshViewModel();
        }
        #endregion
    }
}
