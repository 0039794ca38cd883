/*
 * WCF service contract with one operation, which installs a package by id and returns a success
 * flag.
 */
using System.ServiceModel;

namespace Ixrarel.Windows.Common.Licensing
{
    [ServiceContract]
    public interface IPackagesInstaller
    {
        [OperationContract]
        bool InstallPackage(string packageId);
    }
}
