/*
 * School claims query holding only an activation code, keyed "activationcode".
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class GetSchoolClaimsRequest : Request
	{
		[DataMember(Name = "activationcode")]
		public string ActivationCode { get; set; }

	}
}
