namespace Ixrarel.Windows.Common.Login
{
    public class LoginUris
    {
        /// <summary>
        /// Overwritten by OidcClientFactory.Create. With port 9038, Login ends in ":9038/login",
        /// while OptionsRedirect stops at ":9038" with no slash.
        /// </summary>
        public static int RandomPort { get; set; } = 9036;

        public const string RedirectUriWithoutPort = "http://127.0.0.1";
        public static string RedirectUriWithPort => LoginUris.RedirectUriWithoutPort + ":" + LoginUris.RandomPort;
        public static string CallbackUriBase => LoginUris.RedirectUriWithPort + "/";

        public static string Login => LoginUris.CallbackUriBase + "login";
        public static string Postpone => LoginUris.CallbackUriBase + "postpone";
        public static string OptionsRedirect => LoginUris.RedirectUriWithPort;
        public static string OptionsPostLogoutRedirect => LoginUris.RedirectUriWithPort;
        public static string NeverNavigate => LoginUris.CallbackUriBase + "NeverNavigateHERE";
        public static string OpenExternal => LoginUris.CallbackUriBase + "openExternal";
    }
}
