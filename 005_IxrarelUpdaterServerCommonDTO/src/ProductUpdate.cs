/*
 * Describes one serializable product version, with install and patch hashes and download URLs.
 */
using System;

namespace Ixrarel.Updater.Server.Common.DTO
{
    [Serializable]
    public class ProductUpdate
    {
        /// <summary>
        /// PKey is an int here, unlike the Int64 key in Log.
        /// </summary>
        public int PKey { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string InstallHash { get; set; }

        public string PatchHash { get; set; }

        public string InstallUrl { get; set; }

        public string PatchUrl { get; set; }

        /// <summary>
        /// ReleaseDate is nullable, so a record can lack one, while CreatedDate always has a value.
        /// </summary>
        public DateTimeOffset? ReleaseDate { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public bool RCFlag { get; set; }
    }
}
