using System.Runtime.Serialization;

namespace Member.Base.Api.Models.NormSets.Show
{
	/// <summary>
	/// NormSets.Show request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
	}
}
