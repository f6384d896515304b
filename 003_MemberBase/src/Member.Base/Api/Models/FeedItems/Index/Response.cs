using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.FeedItem;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.FeedItems.Index
{
	/// <summary>
	/// FeedItems.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// FeedItems.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "data")]
		public List<Member.Base.Api.Models.Serialize.FeedItem.Index> Data { get; set; }

		/// <summary>
		/// FeedItems.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "count")]
		public long Count { get; set; }
	}
}
