/*
 * Update query for one box: its installed products and an RC flag.
 */
namespace Ixrarel.Authorization.Common.DTO
{
    public class UpdateRequest
    {
        public string BoxId { get; set; }
        public bool RCFlag { get; set; }
        public ProductForUpdate[] Products { get; set; }
    }
}
