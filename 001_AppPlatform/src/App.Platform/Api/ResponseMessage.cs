using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace App.Platform.Api
{
	/// <summary>Base of every response model: the answer's JSON fields plus the outcome of the call.</summary>
	public class ResponseMessage
	{
		/// <summary>Set by the client from the HTTP status and the answer, never read from the body.</summary>
		[JsonIgnore]
		[IgnoreDataMember]
		public StatusCode StatusCode { get; set; }
	}
}
