/*
 * Registers and unregisters the speller's OpenOffice extension through
 * OpenOfficeExtensionConfigurator, building a new configurator for each call from the same
 * extension file name and component id. Any exception is logged as a warning and swallowed, so
 * callers get no signal of failure.
 */
using System;
using Ixrarel.SpellerServer.API.OpenOffice;
using Logger = Ixrarel.Windows.Logger.Logger;
using LogLevel = Ixrarel.Windows.Logger.LogLevel;

namespace Ixrarel.Windows.Common.SpellerServer
{
    public class OpenOfficeIntegrationHelper
    {
        private static readonly Windows.Logger.ILogger Logger = Windows.Logger.Logger.Current.Get(typeof(OpenOfficeIntegrationHelper));

        /// <summary>
        /// Both calls pass these same two constants, so unregistration addresses exactly the
        /// extension and component that registration added.
        /// </summary>
        public const string ExtensionFile = "IxrarelSpellerExtension.oxt";
        public const string ComponentId = "ixrarel.spellchecker.component";

        #region Office Specific
        /// <summary>
        /// Integrates Ixrarel speller with OpenOffice 
        /// </summary>
        public void IntegrateWithOpenOffice()
        {
            try
            {
                new OpenOfficeExtensionConfigurator(ExtensionFile, ComponentId).TryRegisterComponent();
            }
            catch (Exception e)
            {
                // The exception stops here; IntegrateWithOpenOffice returns normally whether or
                // not registration worked.
                Logger.Warn("Exception when registering oo component", e);
            }
        }

        /// <summary>
        /// Deintegrates Ixrarel speller with OpenOffice
        /// </summary>
        public void DeintegrateWithOpenOffice()
        {
            try
            {
                new OpenOfficeExtensionConfigurator(ExtensionFile, ComponentId).UnregisterComponent();
            }
            catch (Exception e)
            {
                // Unregistration failures are likewise only logged, so callers can run this even
                // when nothing was registered.
                Logger.Warn("Exception when unregistering oo component", e);
            }
        }
        #endregion
    }
}
