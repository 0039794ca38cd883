/*
 * A design-time license page model that fills the product list with fixed sample entries and
 * sample account text. Products rebuilds its four entries on every read and stores them in
 * _cachedProducts. RefreshViewModel clears that field and signals that every property has changed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixrarel.Authorization.Common;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Licensing;

namespace Ixrarel.Windows.Common.UI.Settings.DesignViewModels
{
    public class LicenseViewModelDesign : INotifyPropertyChanged
    {
        private ObservableCollection<ProductVariantDisplayInfo> _cachedProducts;

        /// <summary>
        /// A sample address, so the no-account overlay is hidden by default.
        /// </summary>
        public string Email { get; set; } = "test@mail.example";

        public LicenseViewModelDesign()
        {
        }

        public void RefreshViewModel()
        {
            _cachedProducts = null;
            // An empty property name tells WPF bindings that all properties changed, so every
            // bound value is re-read.
            OnPropertyChanged(string.Empty);
        }

        private void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshViewModel();
        }

        private bool IsTextpilot { get; set; }

        public ObservableCollection<ProductVariantDisplayInfo> Products
        {
            get
            {
                var claims = new global::Ixrarel.Authorization.Common.IxrarelClaim[]
                {
                    new global::Ixrarel.Authorization.Common.IxrarelClaim("", "", DateTimeOffset.Now)
                };

                // The four entries cover all four combinations of ReadAndWriteIncluded and
                // DictionaryIncluded. Their names range from one character to a long multi-word
                // one, and their update labels mix translated texts with "N/A".
                _cachedProducts = new ObservableCollection<ProductVariantDisplayInfo>
                {
                    new ProductVariantDisplayInfoTest(null)
                    {
                        ReadAndWriteIncluded = true,
                        DictionaryIncluded = false,
                        DisplayName = "test1",
                        ExpirationDate = DateTimeOffset.Now,
                        ItemVisible = true,
                        Version = "1.1.1.0",
                        ImageSource = "/Resources/LingdysLogo.png",
                        UpdateLabelText = TranslationSource.Instance["LanguagePackProductVariantUpdateLabel"]
                    },
                    new ProductVariantDisplayInfoTest(null)
                    {
                        ReadAndWriteIncluded = false,
                        DictionaryIncluded = true,
                        DisplayName = "test12test tete test",
                        ExpirationDate = DateTimeOffset.Now,
                        ItemVisible = true,
                        Version = "1.1.1.0",
                        ImageSource = "/Resources/LingdysLogo.png",
                        UpdateLabelText = TranslationSource.Instance["LanguagePackProductVariantUpdateLabel"]
                    },
                    new ProductVariantDisplayInfoTest(null)
                    {
                        ReadAndWriteIncluded = false,
                        DictionaryIncluded = false,
                        DisplayName = "t",
                        ExpirationDate = DateTimeOffset.Now,
                        ItemVisible = true,
                        Version = "1.1.1.0",
                        ImageSource = "/Resources/LingdysLogo.png",
                        UpdateLabelText = "N/A"
                    },
                    new ProductVariantDisplayInfoTest(null)
                    {
                        ReadAndWriteIncluded = true,
                        DictionaryIncluded = true,
                        DisplayName = "test13",
                        ExpirationDate = DateTimeOffset.Now,
                        ItemVisible = true,
                        Version = "1.1.1.0",
                        ImageSource = "/Resources/LingdysLogo.png",
                        UpdateLabelText = TranslationSource.Instance["LicensePanelUpdateLabelDownloadedPackage"]
                    }
                };

                return _cachedProducts;
            }
        }

        /// <summary>
        /// The resource key is appended as literal text, not looked up in TranslationSource.
        /// </summary>
        public string EmailLinkLabel => Email + " LicenseUC_EmailLink_Explanation";
        /// <summary>
        /// "test" fills the {0} placeholder of the translated text. string.Format throws
        /// FormatException if that text uses a higher index.
        /// </summary>
        public string LicenseUcNoAccOverlayText2 => string.Format(TranslationSource.Instance["LicenseUC_NoAccOverlay_Text2"], "test");
        /// <summary>
        /// The overlay shows only while Email is null or empty.
        /// </summary>
        public bool IsNoAccountOverlayVisible => string.IsNullOrEmpty(Email);
        public event PropertyChangedEventHandler PropertyChanged;

        public string LicenseIconKind => @"School";

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
