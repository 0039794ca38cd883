namespace Ixrarel.Updater.Server.Common.DTO
{
    /// <summary>
    /// Update details sent back to a client, without the stored key or dates.
    /// </summary>
    public class ProductVersionUpdate
    {
        /// <summary>
        /// The name of the product.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The version of the update.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The hash of the installer.
        /// </summary>
        public string InstallHash { get; set; }

        /// <summary>
        /// The hash of the patch file.
        /// </summary>
        public string PatchHash { get; set; }

        /// <summary>
        /// The URL where the installer can be downloaded from.
        /// </summary>
        public string InstallUrl { get; set; }

        /// <summary>
        /// The URL where the patch can be downloaded from.
        /// </summary>
        public string PatchUrl { get; set; }

        /// <summary>
        /// Whether this is a release candidate.
        /// </summary>
        public bool RCFlag { get; set; }
    }
}
