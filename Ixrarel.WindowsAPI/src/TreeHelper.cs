using System.Windows;
using System.Windows.Media;

namespace Ixrarel.Windows.Common
{
    /// <summary>
    /// Walks the WPF visual and logical trees.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// The first descendant of type T named childName, searched depth first; null when none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (child as FrameworkElement)?.Name == childName)
                {
                    return found;
                }
                var descendant = FindChild<T>(child, childName);
                if (descendant != null)
                {
                    return descendant;
                }
            }
            return null;
        }

        /// <summary>
        /// The logical parent where there is one, else the visual parent; content elements, which
        /// have no visual parent, use their content parent.
        /// </summary>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }
            if (child is ContentElement contentElement)
            {
                var parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                {
                    return parent;
                }
                return (contentElement as FrameworkContentElement)?.Parent;
            }
            var logicalParent = (child as FrameworkElement)?.Parent;
            if (logicalParent != null)
            {
                return logicalParent;
            }
            return child is Visual ? VisualTreeHelper.GetParent(child) : null;
        }

        /// <summary>
        /// The nearest ancestor of type T, the child itself not included; null when none.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = GetParentObject(child);
            while (parent != null)
            {
                if (parent is T found)
                {
                    return found;
                }
                parent = GetParentObject(parent);
            }
            return null;
        }

        /// <summary>
        /// The element of type T under point (relative to reference), or its nearest T ancestor.
        /// </summary>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            var element = reference?.InputHitTest(point) as DependencyObject;
            if (element == null)
            {
                return null;
            }
            return element as T ?? TryFindParent<T>(element);
        }
    }
}
