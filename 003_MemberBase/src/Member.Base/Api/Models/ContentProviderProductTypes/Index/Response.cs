using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.ContentProviderProductTypes.Index
{
	/// <summary>
	/// ContentProviderProductTypes.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// ContentProviderProductTypes.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "product_types")]
		public List<string> ProductTypes { get; set; }
	}
}
