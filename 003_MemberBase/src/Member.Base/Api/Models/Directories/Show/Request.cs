using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Directories.Show
{
	/// <summary>
	/// Directories.Show request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
	}
}
