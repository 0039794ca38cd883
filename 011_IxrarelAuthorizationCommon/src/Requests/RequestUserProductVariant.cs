/*
 * Pairs a guid with a product variant for allocation and deallocation requests.
 */
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class RequestUserProductVariant
	{
		[DataMember(Name = "guid")]
		public string Guid { get; set; }

		[DataMember(Name = "productvariant")]
		public string ProductVariant { get; set; }
	}
}
