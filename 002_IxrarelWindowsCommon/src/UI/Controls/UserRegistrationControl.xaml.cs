using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using MahApps.Metro.Controls;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// E-mail and phone form of the user registration; registers through the
    /// IUserRegistrationViewModel of its DataContext and reports problems in the given flyout.
    /// </summary>
    public partial class UserRegistrationControl : UserControl
    {
        public UserRegistrationControl()
        {
            InitializeComponent();
        }

        public string ActivationKeyToUse { get; set; }

        public Flyout FlyoutToUse { get; set; }

        public bool ShowDontWhantToRegisterLabel
        {
            get { return DontWhantToRegisterLabel.Visibility == Visibility.Visible; }
            set { DontWhantToRegisterLabel.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        private IUserRegistrationViewModel ViewModel => (IUserRegistrationViewModel)DataContext;

        public async Task<LicenseRegistrationResult> ProcessRegistration()
        {
            var viewModel = ViewModel;
            string email = viewModel.RegistrationEmail?.Trim();
            if (string.IsNullOrEmpty(email) || !email.Contains("@"))
            {
                ShowMessage(TranslationSource.Instance["StartupWizard_Email_IsNotValid_Error"]);
                return LicenseRegistrationResult.Failure;
            }
            if (email != viewModel.RegistrationEmailConfirmation?.Trim())
            {
                ShowMessage(TranslationSource.Instance["StartupWizard_Email_DoNot_Match_Error"]);
                return LicenseRegistrationResult.Failure;
            }

            string phone = viewModel.RegistrationPhone;
            string activationKey = ActivationKeyToUse;
            var result = await Task.Run(() => viewModel.RegisterUser(activationKey, email, phone));
            if (result == LicenseRegistrationResult.EmailAlreadyExists)
                ShowMessage(TranslationSource.Instance["RegistrationControlEmailAlreadyExists"]);
            else if (result != LicenseRegistrationResult.Success)
                ShowMessage(TranslationSource.Instance["RegistrationControlProblemWithRegistration"]);
            return result;
        }

        private void ShowMessage(string message)
        {
            ViewModel.FlyoutMessage = message;
            ViewModel.UpdateViewModel();
            if (FlyoutToUse != null)
                FlyoutToUse.IsOpen = true;
        }
    }
}
