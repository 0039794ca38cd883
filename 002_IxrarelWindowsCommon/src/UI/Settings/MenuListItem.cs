/*
 * A plain data holder that pairs a menu entry's id and name with its command.
 */
using Ixrarel.Windows.Common.UI.Helpers;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class MenuListItem
    {
        public int Id { get; set; }
        public DelegateCommand Command { get; set; }

        public string Name { get; set; }
    }
}
