/*
 * Supplies the Lingdys-specific steps for a shared installer base class: the product name comes
 * from the shared config instance, and removal of Office and OpenOffice speller integrations runs
 * on request, while the wordlist-copy and license-removal steps do nothing.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.SpellerServer;

namespace Ixrarel.LingX
{
    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil find and run this class during
    /// setup and removal.
    /// </summary>
    [RunInstaller(true)]
    [ComVisible(false)]
    public class InstallerHelper : InstallerHelperBase
    {
        public override string ProductName => LingDysProductConfig.Instance.ProductName;

        public override void CopyOldUserWordlists()
        {
        }

        public override void RemoveMsspIntegrations()
        {
            var msspIntegrationHelper = new MsspIntegrationHelper();
            msspIntegrationHelper.DeintegrateCsapiWithOffice();
            var openOfficeIntegrationHelper = new OpenOfficeIntegrationHelper();
            openOfficeIntegrationHelper.DeintegrateWithOpenOffice();
        }

        public override void RemoveLicenseFile()
        {
        }
    }
}
