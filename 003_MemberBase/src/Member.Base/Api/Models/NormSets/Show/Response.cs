using Member.Base.Api.Models.Serialize.NormSet;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.NormSets.Show
{
	/// <summary>
	/// NormSets.Show response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// NormSets.Show response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "norm_set")]
		public Member.Base.Api.Models.Serialize.NormSet.Show NormSet { get; set; }
	}
}
