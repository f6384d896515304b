using Member.Base.Api.Models.Serialize.NotificationSettingsSet;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.NotificationSettingsSet.Update
{
	/// <summary>
	/// NotificationSettingsSet.Update response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// NotificationSettingsSet.Update response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "notification_settings_set")]
		public Form NotificationSettingsSet { get; set; }
	}
}
