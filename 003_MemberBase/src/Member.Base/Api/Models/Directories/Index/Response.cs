using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Directory;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Directories.Index
{
	/// <summary>
	/// Directories.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Directories.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "directories")]
		public List<Member.Base.Api.Models.Serialize.Directory.Show> Directories { get; set; }

		/// <summary>
		/// Directories.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "count")]
		public long Count { get; set; }
	}
}
