using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Countries.Index
{
	/// <summary>
	/// Countries.Index request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
	}
}
