/*
 * After each render, restyles the drop-down toggle inside LanguageProfileComboBox's template: zero
 * padding, a transparent background, and the Grid holding the BtnArrow path collapsed so no arrow
 * shows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for LanguageProfileList.xaml
    /// </summary>
    public partial class LanguageProfileList : UserControl
    {
        public LanguageProfileList()
        {
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Needs the applied template to hold a ToggleButton named PART_DropDownToggle whose
            // own template has a Path named BtnArrow inside a Grid; the lookups are used without
            // null checks.
            var dropDown = LanguageProfileComboBox.Template.FindName("PART_DropDownToggle", LanguageProfileComboBox) as System.Windows.Controls.Primitives.ToggleButton;
            dropDown.Padding = new Thickness(0);
            dropDown.Background = Brushes.Transparent;
            var arrow = dropDown.Template.FindName("BtnArrow", dropDown) as Path;
            var grid = arrow.Parent as Grid;
            grid.Visibility = Visibility.Collapsed;
        }
    }
}
