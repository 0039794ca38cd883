/*
 * Carries a pair of optional scale factors, either of which may be null.
 */
using System;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public class ScaleHolder
    {
        public Nullable<double> ScaleX { get; set; }

        public Nullable<double> ScaleY { get; set; }
    }
}
