/*
 * Registers and unregisters the speller's CSAPI DLLs with Microsoft Office. A fixed table links
 * each 32/64-bit DLL pair to its language codes. Each code gets its own Mssp3Configurator, with
 * both DLL paths made absolute under the application's base directory. Integration asks each
 * configurator to register its 32-bit component. Deintegration unregisters each one, logging and
 * moving on when an unregistration fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixrarel.SpellerServer.API.mssp3;
using Logger = Ixrarel.Windows.Logger.Logger;
using LogLevel = Ixrarel.Windows.Logger.LogLevel;

namespace Ixrarel.Windows.Common.SpellerServer
{
    public class MsspIntegrationHelper
    {
        private static readonly Windows.Logger.ILogger Logger = Windows.Logger.Logger.Current.Get(typeof(MsspIntegrationHelper));

        /// <summary>
        /// A new list is built on every get, so callers may change it without affecting later
        /// reads. One pair can serve several codes; the en pair, for example, yields configurators
        /// for both en-GB and en-US.
        /// </summary>
        public IList<DllFileNameInfo> OfficeMsspDllsInfo
        {
            get
            {
                var dllList = new List<DllFileNameInfo>();
                dllList.Add(new DllFileNameInfo("mssp3en32tp.dll", "mssp3en64tp.dll", 
                    new List<string>() { "en-GB", "en-US" }));
                dllList.Add(new DllFileNameInfo("mssp3nb32tp.dll", "mssp3nb64tp.dll",
                    new List<string>() { "nb-NO" }));
                dllList.Add(new DllFileNameInfo("mssp3no32tp.dll", "mssp3no64tp.dll",
                    new List<string>() { "nn-NO" }));
                dllList.Add(new DllFileNameInfo("mssp3ge32tp.dll", "mssp3ge64tp.dll",
                    new List<string>() { "de-AT", "de-DE" }));
                dllList.Add(new DllFileNameInfo("mssp3fr32tp.dll", "mssp3fr64tp.dll",
                    new List<string>() { "fr-FR" }));
                dllList.Add(new DllFileNameInfo("mssp3es32tp.dll", "mssp3es64tp.dll",
                    new List<string>() { "es-ES" }));

                return dllList;
            }
       }

        #region Office Specific
        /// <summary>
        /// Integrates Ixrarel speller with Microsoft Office through CSAPI
        /// </summary>
        public void IntegrateCsapiWithOffice(IList<DllFileNameInfo> dllList = null)
        {
            // A null argument falls back to the built-in table.
            dllList = dllList ?? OfficeMsspDllsInfo;

            foreach (var msspDll in dllList)
            {
                foreach (var configurator in GetMsspConfiguratorsFromDllInfo(msspDll))
                {
                    // No exception is caught here, so a throw from one registration ends the loop
                    // and reaches the caller.
                    configurator.TryRegister32BitComponent();
                }
            }
        }

        /// <summary>
        /// Deintegrates Ixrarel speller with Microsoft Office 
        /// </summary>
        public void DeintegrateCsapiWithOffice(IList<DllFileNameInfo> dllList = null)
        {
            dllList = dllList ?? OfficeMsspDllsInfo;

            foreach (var msspDll in dllList)
            {
                foreach (var configurator in GetMsspConfiguratorsFromDllInfo(msspDll))
                {
                    // Each unregistration is caught on its own, so one failure is logged and the
                    // remaining components are still unregistered.
                    try
                    {
                        configurator.UnregisterComponent();
                    }
                    catch (Exception e)
                    {
                        Logger.Warn("A non-critical exception occured while unregistering a CSAPI component:", e);
                    }
                }
            }
        }

        private IEnumerable<Mssp3Configurator> GetMsspConfiguratorsFromDllInfo(DllFileNameInfo dllInfo)
        {
            // Select is lazy, so each configurator is created only as the caller's foreach reaches
            // its language code.
            return dllInfo.LanguageCodes.Select(languageCode => new Mssp3Configurator(languageCode, new CsapiDlls()
            {
                Custom32BitDllFileName = //Note that DLL path must be a full path
                        GetFullPathInAppDir(dllInfo.Dll32FileName),
                Custom64BitDllFileName = //Note that DLL path must be a full path
                        GetFullPathInAppDir(dllInfo.Dll64FileName),
            }));
        }

        private string GetFullPathInAppDir(string fileName)
        {
            // The file name is joined to the base directory and normalised; a base of C:\App\ with
            // mssp3fr32tp.dll gives C:\App\mssp3fr32tp.dll.
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName));
        }
        #endregion
    }
}
