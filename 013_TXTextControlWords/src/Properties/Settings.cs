namespace TX_Text_Control_Words.Properties
{
    /// <summary>
    /// The word processor's user settings.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// How many data rows the merge preview shows at most.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int MergePreviewMaxRows
        {
            get { return ((int)(this["MergePreviewMaxRows"])); }
            set { this["MergePreviewMaxRows"] = value; }
        }
    }
}
