/*
 * Describes an available product version: install and patch download URLs with their hashes, plus
 * an RC flag.
 */
namespace Ixrarel.Authorization.Common.DTO
{
    public class ProductVersionUpdate
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string InstallHash { get; set; }
        public string PatchHash { get; set; }
        public string InstallUrl { get; set; }
        public string PatchUrl { get; set; }
        public bool RCFlag { get; set; }
    }
}
