using System.Runtime.Serialization;

namespace Member.Base.Api.Models.NotificationSettingsSet.Personal
{
	/// <summary>
	/// NotificationSettingsSet.Personal request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
	}
}
