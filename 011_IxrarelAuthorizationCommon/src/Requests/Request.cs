/*
 * Base class of the request types, adding the "requesttype" and "appid" JSON keys; ToString
 * renders the whole request as JSON with Json.NET.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class Request : IRequest
	{
		[DataMember(Name = "requesttype")]
		public string RequestType { get; set; }

		[DataMember(Name = "appid")]
		public string AppId { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}
}
