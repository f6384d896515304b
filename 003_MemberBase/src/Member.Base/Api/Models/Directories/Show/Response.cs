using Member.Base.Api.Models.Serialize.Directory;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Directories.Show
{
	/// <summary>
	/// Directories.Show response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Directories.Show response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "directory")]
		public Member.Base.Api.Models.Serialize.Directory.Show Directory { get; set; }
	}
}
