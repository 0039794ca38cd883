/*
 * Sort directions; each Description attribute holds a key string.
 */
using System.ComponentModel;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public enum SortOption
    {
        [Description("SortOption_Ascending")]
        Ascending,
        [Description("SortOption_Descending")]
        Descending
    }
}
