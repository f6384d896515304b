using System.Runtime.Serialization;

namespace Member.Base.Api.Models.MobileApplications.Settings
{
	/// <summary>
	/// MobileApplications.Settings request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
	}
}
