using System.Windows;
using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// The closed box shows SelectedTemplate; dropdown items sit under a ComboBoxItem and get
    /// DropDownTemplate.
    /// </summary>
    public class ComboBoxItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectedTemplate { get; set; }
        public DataTemplate DropDownTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            //
            // Traverse container's visual tree until we
            // get a visual parent with a ComboBoxItem type
            // or null.
            //
            return container.GetVisualParent<ComboBoxItem>() == null
                        ? SelectedTemplate
                        : DropDownTemplate;
        }
    }
}
