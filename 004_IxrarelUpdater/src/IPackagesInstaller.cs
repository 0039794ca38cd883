/*
 * WCF service contract with one operation that installs a package by id and returns a bool.
 */
using System.ServiceModel;

namespace Ixrarel.Updater
{
    [ServiceContract]
    public interface IPackagesInstaller
    {
        [OperationContract]
        bool InstallPackage(string packageId);
    }
}
