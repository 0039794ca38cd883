namespace Ixrarel.Windows.Common.Settings
{
    /// <summary>
    /// The school server's answer to a login (OAuth password grant); JSON names as sent.
    /// </summary>
    public class Token
    {
        public string access_token { get; set; }
    }
}
