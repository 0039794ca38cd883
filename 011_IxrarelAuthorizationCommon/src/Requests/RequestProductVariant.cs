/*
 * Names one product variant and a quantity, as listed in school upgrade requests.
 */
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class RequestProductVariant
	{
		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "quantity")]
		public int Quantity { get; set; }
	}
}
