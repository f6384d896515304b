/*
 * Groups notification settings under a set id, with optional club and user ids, a flag for whether
 * a lead client enabled global notifications, that client's name, and the list of
 * NotificationSetting.Index items. The id is always written, even when null; the other members are
 * left out while null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.NotificationSettingsSet
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long? Id { get; set; }

        [DataMember(Name = "club_id", EmitDefaultValue = false)]
        public long? ClubId { get; set; }

        [DataMember(Name = "user_id", EmitDefaultValue = false)]
        public long? UserId { get; set; }

        [DataMember(Name = "global_notifications_enabled_by_lead_client", EmitDefaultValue = false)]
        public bool? GlobalNotificationsEnabledByLeadClient { get; set; }

        [DataMember(Name = "lead_client_name", EmitDefaultValue = false)]
        public string LeadClientName { get; set; }

        [DataMember(Name = "notification_settings", EmitDefaultValue = false)]
        public List<NotificationSetting.Index> NotificationSettings { get; set; }
    }
}
