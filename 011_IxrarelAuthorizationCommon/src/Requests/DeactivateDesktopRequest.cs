/*
 * Desktop deactivation request naming the activation code, box and user, under lowercase JSON
 * keys.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class DeactivateDesktopRequest : Request
	{
		[DataMember(Name = "activationcode")]
		public string ActivationCode { get; set; }

		[DataMember(Name = "boxid")]
		public string BoxId { get; set; }

		[DataMember(Name = "userid")]
		public string UserId { get; set; }

	}
}
