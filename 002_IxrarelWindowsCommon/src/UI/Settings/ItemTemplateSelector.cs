/*
 * Chooses a DataTemplate by resource key for items that passed the base class's ItemType check. A
 * NameDescriptionWrapper or AttributeValueDescriptionWrapper with Id 0 gets the EmptyTemplateName
 * resource, and anything else gets the TemplateName resource.
 */
using System.Windows;
using System.Windows.Controls;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Settings.DescriptionWrappers;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class ItemTemplateSelector : PropertyTemplateSelector
    {
        public string TemplateName { get; set; }
        public string EmptyTemplateName { get; set; }

        protected override DataTemplate SelectTemplateImpl(object item, object propertyValue, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            // The container is dereferenced without a null check, so it must be a
            // FrameworkElement. The property value from the base class plays no part in the
            // choice.
            if (item is NameDescriptionWrapper && (item as NameDescriptionWrapper).Id == 0)
            {
                var scrollViewerElement = TreeHelper.TryFindParent<ScrollViewer>(element);
                return element.FindResource(EmptyTemplateName) as DataTemplate;
            }
            if (item is AttributeValueDescriptionWrapper && (item as AttributeValueDescriptionWrapper).Id == 0)
            {
                var scrollViewerElement = TreeHelper.TryFindParent<ScrollViewer>(element);
                return element.FindResource(EmptyTemplateName) as DataTemplate;
            }
            return element.FindResource(TemplateName) as DataTemplate;
        }
    }
}
