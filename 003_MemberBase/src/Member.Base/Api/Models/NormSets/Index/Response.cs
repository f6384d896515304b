using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.NormSet;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.NormSets.Index
{
	/// <summary>
	/// NormSets.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// NormSets.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "norm_sets")]
		public List<Member.Base.Api.Models.Serialize.NormSet.Index> NormSets { get; set; }

		/// <summary>
		/// NormSets.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "count")]
		public long Count { get; set; }
	}
}
