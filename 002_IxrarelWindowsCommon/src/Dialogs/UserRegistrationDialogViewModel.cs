/*
 * Backs the registration dialog. Plain properties hold the form fields, and the product name is
 * read from the config. RegisterUser creates a new LicenseRegistraionHelper for each call and
 * returns its result. Because the properties raise no change events of their own, UpdateViewModel
 * refreshes all bindings at once. The registration mode is fixed: normal mode is always true, and
 * too-many-activations mode is always false.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Common.Licensing;

namespace Ixrarel.Windows.Common.Dialogs
{
    public class UserRegistrationDialogViewModel : IUserRegistrationViewModel, INotifyPropertyChanged
    {
        readonly IIxrarelProductConfig ixrarelProductConfig;
        /// <summary>
        /// Auto-properties raise no PropertyChanged, so the UI sees changes only after
        /// UpdateViewModel.
        /// </summary>
        public string RegistrationEmail { get; set; }
        public string RegistrationEmailConfirmation { get; set; }
        public string RegistrationPhone { get; set; }
        public string FlyoutMessage { get; set; }
        public string ProductName { get { return ixrarelProductConfig.ProductName; } }

        public UserRegistrationDialogViewModel(IIxrarelProductConfig ixrarelProductConfig)
        {
            this.ixrarelProductConfig = ixrarelProductConfig;
        }

        public void UpdateViewModel()
        {
	        // An empty property name tells WPF that all properties have changed.
	        OnPropertyChanged(string.Empty);
        }

        public event PropertyChangedEventHandler PropertyChanged;

		public Licensing.LicenseRegistrationResult RegisterUser(string activationKeyToUse, string email, string phone)
        {
            // Uses the config given to the constructor and passes the key, email and phone through
            // unchanged.
            return (new LicenseRegistraionHelper(this.ixrarelProductConfig)).RegisterUser(activationKeyToUse, email, phone);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsTooManyActivationsRegistrationMode
        {
            get { return !IsNormalRegistrationMode; }
        }

        public bool IsNormalRegistrationMode
        {
            get { return true; }
            // The assigned value is ignored, so the getter keeps returning true.
            set
            {
            }
        }
    }


}
