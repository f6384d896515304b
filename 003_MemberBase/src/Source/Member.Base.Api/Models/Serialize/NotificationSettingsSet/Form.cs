/*
 * Carries a notification settings set with its club and user ids and a nested list of per-setting
 * forms. Null ids and a null list are left out of the output, while errors has no EmitDefaultValue
 * setting and is always written, as null when unset.
 */
using Member.Base.Api.Models.Serialize.Error;
using Member.Base.Api.Models.Serialize.NotificationSetting;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.NotificationSettingsSet
{
    [DataContract]
    public class Form
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }

        [DataMember(Name = "club_id", EmitDefaultValue = false)]
        public long? ClubId { get; set; }

        [DataMember(Name = "user_id", EmitDefaultValue = false)]
        public long? UserId { get; set; }

        [DataMember(Name = "notification_settings_attributes", EmitDefaultValue = false)]
        public List<NotificationSetting.Form> NotificationSettingsAttributes { get; set; }

        [DataMember(Name = "errors")]
        public List<Error.Index> Errors { get; set; }
    }
}
