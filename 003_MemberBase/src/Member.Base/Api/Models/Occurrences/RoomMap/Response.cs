using Member.Base.Api.Models.Serialize.Occurrence;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.RoomMap
{
	/// <summary>
	/// Occurrences.RoomMap response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Occurrences.RoomMap response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "occurrence")]
		public Member.Base.Api.Models.Serialize.Occurrence.RoomMap Occurrence { get; set; }
	}
}
