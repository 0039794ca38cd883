/*
 * Code-behind for the attribute entry control: pressing Enter in the attribute box moves focus to
 * the next element instead of being handled as normal input.
 */
using System.Windows.Input;

namespace Ixrarel.Windows.Common.UI.Settings.Templates
{
    /// <summary>
    /// Interaction logic for AddAttributeControl.xaml
    /// </summary>
    public partial class AddAttributeControl
    {
		public AddAttributeControl()
		{
			InitializeComponent();
		}

        #region UserControl KeyDown

        private void AttributeTextBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                // Marking the event handled stops the Return key from being processed any further.
                e.Handled = true;
            }
        }

        #endregion
    }
}
