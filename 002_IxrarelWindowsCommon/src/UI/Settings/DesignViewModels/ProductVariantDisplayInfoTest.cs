/*
 * Exposes ProductVariantDisplayInfo through a public constructor that forwards the product config,
 * which the design model passes as null.
 */
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;

namespace Ixrarel.Windows.Common.UI.Settings.DesignViewModels
{
    public class ProductVariantDisplayInfoTest : ProductVariantDisplayInfo
    {
        public ProductVariantDisplayInfoTest(IIxrarelProductConfig ixrarelProductConfig) : base(ixrarelProductConfig)
        {
        }
    }
}
