using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Location;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Locations.Index
{
	/// <summary>
	/// Locations.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Locations.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "locations")]
		public List<Member.Base.Api.Models.Serialize.Location.Index> Locations { get; set; }

		/// <summary>
		/// Locations.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "count")]
		public long Count { get; set; }
	}
}
