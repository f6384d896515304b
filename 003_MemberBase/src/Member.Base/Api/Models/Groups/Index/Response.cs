using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Group;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Groups.Index
{
	/// <summary>
	/// Groups.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Groups.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "groups")]
		public List<Member.Base.Api.Models.Serialize.Group.Index> Groups { get; set; }

		/// <summary>
		/// Groups.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "count")]
		public long Count { get; set; }
	}
}
