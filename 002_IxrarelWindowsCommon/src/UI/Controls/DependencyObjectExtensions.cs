/*
 * Walks up the visual tree from the given object and returns it or its nearest ancestor of type T,
 * or null if there is none.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixrarel.Windows.Common.UI.Controls
{
    public static class DependencyObjectExtensions
    {
        public static T GetVisualParent<T>(this DependencyObject child) where T : Visual
        {
            while ((child != null) && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }
            return child as T;
        }
    }
}
