using System.Threading.Tasks;
using System.Windows;
using Ixrarel.Windows.Common.Localization;

namespace Ixrarel.Windows.Common.SchoolServer
{
    /// <summary>
    /// School server login; closes when the login and the licence activation succeed.
    /// </summary>
    public partial class SchoolServerLoginForm : Window
    {
        private readonly IIxrarelProductConfig _config;

        public SchoolServerLoginForm(IIxrarelProductConfig config)
        {
            _config = config;
            InitializeComponent();
        }

        private async void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            string userName = UserNameTextBox.Text;
            string password = PasswordBox.Password;
            LoginButton.IsEnabled = false;
            StatusText.Text = TranslationSource.Instance["SchoolServerLoginForm_LoggingInStatus"];
            bool loggedIn = await Task.Run(() => SchoolServerManager.LogIn(_config, userName, password));
            LoginButton.IsEnabled = true;
            if (loggedIn)
            {
                DialogResult = true;
                return;
            }
            StatusText.Text = TranslationSource.Instance["SchoolServerLoginForm_FailedLoginText"];
        }
    }
}
