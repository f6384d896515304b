using Member.Base.Api.Models.Serialize.Feedback;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Feedbacks.Create
{
	/// <summary>
	/// Feedbacks.Create request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// Feedbacks.Create request parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "feedback")]
		public Form Feedback { get; set; }
	}
}
