using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Order;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Gocardless.Subscribe
{
	/// <summary>
	/// Gocardless.Subscribe response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Gocardless.Subscribe response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "order")]
		public Purchased Order { get; set; }

		/// <summary>
		/// Gocardless.Subscribe response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "errors")]
		public List<Member.Base.Api.Models.Serialize.Error.Index> Errors { get; set; }
	}
}
