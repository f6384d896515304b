using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Country;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Countries.Index
{
	/// <summary>
	/// Countries.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Countries.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "countries")]
		public List<Member.Base.Api.Models.Serialize.Country.Index> Countries { get; set; }
	}
}
