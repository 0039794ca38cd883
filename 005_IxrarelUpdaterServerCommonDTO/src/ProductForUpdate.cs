/*
 * One product entry inside UpdateRequest, giving name, version and activation code as strings.
 */
namespace Ixrarel.Updater.Server.Common.DTO
{
    public class ProductForUpdate
    {
        public string Product { get; set; }

        public string Version { get; set; }

        public string ActivationCode { get; set; }
    }
}
