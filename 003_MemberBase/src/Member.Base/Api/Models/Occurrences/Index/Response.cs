using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Occurrence;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.Index
{
	/// <summary>
	/// Occurrences.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Occurrences.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "occurrences")]
		public List<Member.Base.Api.Models.Serialize.Occurrence.Index> Occurrences { get; set; }

		/// <summary>
		/// Occurrences.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "count")]
		public long Count { get; set; }
	}
}
