/*
 * Hosts the registration control with a view model built from the product config. On the close
 * button it gives the control the stored activation key and this window's first flyout, then runs
 * the registration. The window closes only when the user was registered successfully.
 */
using System.Windows;
using Ixrarel.Windows.Common.UI.Controls;
using MahApps.Metro.Controls;

namespace Ixrarel.Windows.Common.Dialogs
{
    /// <summary>
    /// Interaction logic for UserRegistrationDialog.xaml
    /// </summary>
    public partial class UserRegistrationDialog : MetroWindow
    {
        private string _activationKey;
        /// <summary>
        /// Becomes null if the first item is not a Flyout, and the index access fails when there
        /// are no items.
        /// </summary>
        private Flyout FlyoutToUse => Flyouts.Items[0] as Flyout;

        public UserRegistrationDialog(string activationKey, IIxrarelProductConfig ixrarelProductConfig)
        {
            // Set before InitializeComponent so the XAML bindings resolve against it.
            DataContext = new UserRegistrationDialogViewModel(ixrarelProductConfig);
            InitializeComponent();
			UserRegistrationControl.ShowDontWhantToRegisterLabel = false;
			_activationKey = activationKey;
        }

        async void btn_Close_Click(object sender, RoutedEventArgs e)
        {
			UserRegistrationControl.ActivationKeyToUse = _activationKey;
			UserRegistrationControl.FlyoutToUse = FlyoutToUse;
			// Any other result leaves the window open for another try.
			if(await UserRegistrationControl.ProcessRegistration() == Licensing.LicenseRegistrationResult.UserRegisteredSuccessfully)
				Close();
        }
    }
}
