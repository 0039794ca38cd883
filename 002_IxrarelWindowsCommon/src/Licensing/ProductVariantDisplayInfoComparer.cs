/*
 * Treats two display items as equal when both claim value and version match, and XORs the two
 * strings' hashes; a null claim value or version throws in GetHashCode.
 */
using System;
using System.Collections.Generic;

namespace Ixrarel.Windows.Common.Licensing
{
    public class ProductVariantDisplayInfoComparer : IEqualityComparer<ProductVariantDisplayInfo>
    {
        public bool Equals(ProductVariantDisplayInfo x, ProductVariantDisplayInfo y)
        {
            return x.ClaimValue == y.ClaimValue && x.Version == y.Version;
        }

        public int GetHashCode(ProductVariantDisplayInfo obj)
        {
            return obj.ClaimValue.GetHashCode() ^ obj.Version.GetHashCode();
        }
    }
}
