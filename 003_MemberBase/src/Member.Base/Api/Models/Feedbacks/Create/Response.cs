using Member.Base.Api.Models.Serialize.Feedback;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Feedbacks.Create
{
	/// <summary>
	/// Feedbacks.Create response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Feedbacks.Create response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "feedback")]
		public Form Feedback { get; set; }
	}
}
