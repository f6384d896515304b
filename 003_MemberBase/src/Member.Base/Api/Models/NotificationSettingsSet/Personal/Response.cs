using Member.Base.Api.Models.Serialize.NotificationSettingsSet;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.NotificationSettingsSet.Personal
{
	/// <summary>
	/// NotificationSettingsSet.Personal response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// NotificationSettingsSet.Personal response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "notification_settings_set")]
		public Index NotificationSettingsSet { get; set; }
	}
}
