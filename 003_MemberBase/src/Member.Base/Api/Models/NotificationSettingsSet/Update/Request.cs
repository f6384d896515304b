using Member.Base.Api.Models.Serialize.NotificationSettingsSet;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.NotificationSettingsSet.Update
{
	/// <summary>
	/// NotificationSettingsSet.Update request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// NotificationSettingsSet.Update request parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "notification_settings_set")]
		public Form NotificationSettingsSet { get; set; }
	}
}
