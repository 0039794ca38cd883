/*
 * Request to replace an old guid with a new one, keyed "oldguid" and "newguid".
 */
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class UpdateGuidSchoolRequest : Request
	{
		[DataMember(Name = "oldguid")]
		public string OldGuid { get; set; }

		[DataMember(Name = "newguid")]
		public string NewGuid;
	}
}
