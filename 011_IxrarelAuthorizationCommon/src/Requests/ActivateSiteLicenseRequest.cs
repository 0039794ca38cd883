/*
 * Site licence activation request holding an activation code, box and user identifiers, a prior
 * activation code and a guid, each under its lowercase DataMember key.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class ActivateSiteLicenseRequest : Request
	{
		[DataMember(Name = "activationcode")]
		public string ActivationCode { get; set; }

		[DataMember(Name = "boxid")]
		public string BoxId { get; set; }

		[DataMember(Name = "userid")]
		public string UserId { get; set; }

		[DataMember(Name = "prioractivationcode")]
		public string PriorActivationCode { get; set; }

		[DataMember(Name = "guid")]
		public string Guid { get; set; }

	}
}
