/*
 * Pairs a box identifier and RCFlag with an array of ProductForUpdate entries.
 */
namespace Ixrarel.Updater.Server.Common.DTO
{
    public class UpdateRequest
    {
        public string BoxId { get; set; }
        public bool RCFlag { get; set; }
        public ProductForUpdate[] Products { get; set; }
    }
}
