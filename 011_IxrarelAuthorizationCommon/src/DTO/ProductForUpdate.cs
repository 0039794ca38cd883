/*
 * Names one installed product, its version and its activation code within an update request.
 */
namespace Ixrarel.Authorization.Common.DTO
{
    public class ProductForUpdate
    {
        public string Product { get; set; }
        public string Version { get; set; }
		public string ActivationCode { get; set; }
	}
}
