/*
 * Plain data holder with one settable Name string.
 */
using System.Collections.Generic;

namespace Ixrarel.Windows.Common.Dictionary.UI
{
    public class ArticleItem
    {
        public string Name { get; set; }
    }
}
