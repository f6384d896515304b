/*
 * Carries a change to one notification setting: its id, key, set id and one nullable flag per kind
 * of recipient. Every member has EmitDefaultValue = false, so a null member is left out and only
 * the members that were set reach the payload. A flag set to false is still written, because the
 * default of a bool? is null, not false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.NotificationSetting
{
    [DataContract]
    public class Form
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }

        [DataMember(Name = "key", EmitDefaultValue = false)]
        public string Key { get; set; }

        [DataMember(Name = "notification_settings_set_id", EmitDefaultValue = false)]
        public long? NotificationSettingsSetId { get; set; }

        /// <summary>
        /// These recipient flags match the to_* members of NotificationSetting.Index one for one,
        /// under the same keys.
        /// </summary>
        [DataMember(Name = "to_client", EmitDefaultValue = false)]
        public bool? ToClient { get; set; }

        [DataMember(Name = "to_system", EmitDefaultValue = false)]
        public bool? ToSystem { get; set; }

        [DataMember(Name = "to_trainer", EmitDefaultValue = false)]
        public bool? ToTrainer { get; set; }

        [DataMember(Name = "to_manager", EmitDefaultValue = false)]
        public bool? ToManager { get; set; }

        [DataMember(Name = "to_pt_manager", EmitDefaultValue = false)]
        public bool? ToPtManager { get; set; }

        [DataMember(Name = "to_accountant", EmitDefaultValue = false)]
        public bool? ToAccountant { get; set; }

        [DataMember(Name = "to_content_user", EmitDefaultValue = false)]
        public bool? ToContentUser { get; set; }

        [DataMember(Name = "to_self_employed", EmitDefaultValue = false)]
        public bool? ToSelfEmployed { get; set; }

        [DataMember(Name = "to_sjd_accountant", EmitDefaultValue = false)]
        public bool? ToSjdAccountant { get; set; }

        [DataMember(Name = "to_administrator", EmitDefaultValue = false)]
        public bool? ToAdministrator { get; set; }

        [DataMember(Name = "to_content_provider", EmitDefaultValue = false)]
        public bool? ToContentProvider { get; set; }

        [DataMember(Name = "to_front_house_manager", EmitDefaultValue = false)]
        public bool? ToFrontHouseManager { get; set; }

        [DataMember(Name = "to_independent_trainer", EmitDefaultValue = false)]
        public bool? ToIndependentTrainer { get; set; }
    }
}
