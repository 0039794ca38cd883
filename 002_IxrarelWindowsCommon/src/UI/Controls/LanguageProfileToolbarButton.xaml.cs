/*
 * Exposes a profile-name string and a flow direction as dependency properties, and re-raises the
 * drop-down-closed notification handled in LanguageProfileComboBox_OnDropClosed as its own
 * DropDownClosed event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for LanguageProfileToolbarButton.xaml
    /// </summary>
    public partial class LanguageProfileToolbarButton : UserControl
    {
        /// <summary>
        /// Registered with empty metadata: the default is null, there is no change callback, and
        /// bindings are one-way unless a binding says otherwise.
        /// </summary>
        public static readonly DependencyProperty SelectedProfileNameTypeProperty =
                DependencyProperty.Register("SelectedProfileNameType", typeof(string),
                typeof(LanguageProfileToolbarButton),
                new FrameworkPropertyMetadata());

        /// <summary>
        /// The default is the enum's zero value, LeftToRight.
        /// </summary>
        public static readonly DependencyProperty ContainerFlowDirectionProperty =
            DependencyProperty.Register("ContainerFlowDirection", typeof(FlowDirection),
            typeof(LanguageProfileToolbarButton),
            new FrameworkPropertyMetadata());

        public string SelectedProfileNameType { get => (string)GetValue(SelectedProfileNameTypeProperty); set => SetValue(SelectedProfileNameTypeProperty, value); }

        public event EventHandler DropDownClosed;

        public FlowDirection ContainerFlowDirection { get => (FlowDirection)GetValue(ContainerFlowDirectionProperty); set => SetValue(ContainerFlowDirectionProperty, value); }

        public LanguageProfileToolbarButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the incoming sender and args unchanged, so subscribers see the originating
        /// sender rather than this control; with no subscribers nothing happens.
        /// </summary>
        private void LanguageProfileComboBox_OnDropClosed(object sender, EventArgs e)
        {
            DropDownClosed?.Invoke(sender, e);
        }
    }
}
