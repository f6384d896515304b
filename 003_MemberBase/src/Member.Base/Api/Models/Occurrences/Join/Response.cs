using Member.Base.Api.Models.Serialize.Occurrence;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.Join
{
	/// <summary>
	/// Occurrences.Join response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Occurrences.Join response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "occurrence")]
		public Form Occurrence { get; set; }
	}
}
