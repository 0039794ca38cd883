using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// Sort order of the word list it sits in (binds SortOrders and ActiveSortOrder of the
    /// DataContext).
    /// </summary>
    public partial class SortOrderList : UserControl
    {
        public SortOrderList()
        {
            InitializeComponent();
        }
    }
}
