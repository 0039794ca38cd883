/*
 * View-model contract for user registration: email, confirmation, phone, flyout message and two
 * mode flags. RegisterUser takes key, email and phone as arguments instead of reading the
 * properties.
 */
using Ixrarel.Windows.Common.Licensing;

namespace Ixrarel.Windows.Common.UI.Controls
{
    public interface IUserRegistrationViewModel
    {
        string RegistrationEmail { get; set; }
        string RegistrationEmailConfirmation { get; set; }
        string RegistrationPhone { get; set; }
        string ProductName { get; }
        string FlyoutMessage { get; set; }


        void UpdateViewModel();
        LicenseRegistrationResult RegisterUser(string activationKeyToUse, string email, string phone);
        bool IsTooManyActivationsRegistrationMode { get; }
        bool IsNormalRegistrationMode { get; set; }

    }
}
