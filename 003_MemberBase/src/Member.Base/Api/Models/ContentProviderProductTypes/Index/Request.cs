using System.Runtime.Serialization;

namespace Member.Base.Api.Models.ContentProviderProductTypes.Index
{
	/// <summary>
	/// ContentProviderProductTypes.Index request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
	}
}
