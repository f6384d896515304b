using Member.Base.Api.Models.Serialize.Occurrence;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.LateCancel
{
	/// <summary>
	/// Occurrences.LateCancel request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// Filtering multiple parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "client_id", EmitDefaultValue = false)]
		public long? ClientId { get; set; }
	}
}
