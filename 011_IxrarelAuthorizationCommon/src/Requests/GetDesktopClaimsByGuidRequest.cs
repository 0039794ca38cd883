/*
 * Desktop claims query keyed by guid and product variant, with box and user identifiers, under
 * lowercase JSON keys.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class GetDesktopClaimsByGuidRequest : Request
	{
		[DataMember(Name = "guid")]
		public string Guid { get; set; }

		[DataMember(Name = "productvariant")]
		public string ProductVariant { get; set; }

		[DataMember(Name = "boxid")]
		public string BoxId { get; set; }

		[DataMember(Name = "userid")]
		public string UserId { get; set; }

	}
}
