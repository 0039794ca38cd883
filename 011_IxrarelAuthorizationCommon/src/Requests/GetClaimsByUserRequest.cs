/*
 * Asks for the claims of one user, keyed "userid".
 */
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class GetClaimsByUserRequest : Request
	{		
		[DataMember(Name = "userid")]
		public string UserId { get; set; }
	}
}
