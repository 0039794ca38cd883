namespace Talsatec.LicensingSystem.Properties {
    
    /// <summary>
    ///   The key server's address; a host program's config (applicationSettings) can point it elsewhere.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8081")]
        public string KeyServer {
            get {
                return ((string)(this["KeyServer"]));
            }
        }
    }
}
