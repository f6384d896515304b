using Member.Base.Api.Models.Serialize.Occurrence;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.Leave
{
	/// <summary>
	/// Occurrences.Leave response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Occurrences.Leave response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "occurrence")]
		public Form Occurrence { get; set; }
	}
}
