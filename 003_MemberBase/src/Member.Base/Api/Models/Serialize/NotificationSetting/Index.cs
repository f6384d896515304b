/*
 * Holds one notification setting as read from the server, plus three members kept out of
 * serialization that raise PropertyChanged. IsEnabled reads and writes ToClient, while IsAvailable
 * and DisabledText exist only on the client. Each of the three setters returns early when the
 * value does not change, so assigning the same value raises no event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.NotificationSetting
{
    /// <summary>
    /// One notification setting of a set: who gets the notification named by <see cref="Key"/>.
    /// In the member app a switch shows <see cref="ToClient"/> as <see cref="IsEnabled"/>.
    /// </summary>
    [DataContract]
    public class Index : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true, so a setting stays changeable until something sets it otherwise.
        /// </summary>
        private bool isAvailable = true;
        private string disabledText;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Unlike the form, id and key have no EmitDefaultValue, so they are written even when
        /// null.
        /// </summary>
        [DataMember(Name = "id")]
        public long? Id { get; set; }

        [DataMember(Name = "key")]
        public string Key { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "notification_settings_set_id", EmitDefaultValue = false)]
        public long? NotificationSettingsSetId { get; set; }

        /// <summary>
        /// Setting ToClient directly raises no PropertyChanged, so anything bound to IsEnabled is
        /// not told of the change.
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

        /// <summary>Whether the member gets this notification.</summary>
        [IgnoreDataMember]
        public bool IsEnabled
        {
            // A null ToClient reads as false, the same as an explicit false.
            get => ToClient == true;
            set
            {
                // Because a null ToClient already reads as false, assigning false returns here and
                // ToClient stays null. Only assigning true, or false over a true, writes the flag.
                if (IsEnabled == value)
                {
                    return;
                }

                ToClient = value;
                // CallerMemberName fills in IsEnabled as the property name, so listeners see
                // IsEnabled change, not ToClient.
                OnPropertyChanged();
            }
        }

        /// <summary>False when the member may not change the setting (e.g. a lead client decides it).</summary>
        [IgnoreDataMember]
        public bool IsAvailable
        {
            get => isAvailable;
            set
            {
                if (isAvailable == value)
                {
                    return;
                }

                isAvailable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Why the setting cannot be changed, shown when it is not available.</summary>
        [IgnoreDataMember]
        public string DisabledText
        {
            get => disabledText;
            set
            {
                if (disabledText == value)
                {
                    return;
                }

                disabledText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raises PropertyChanged with the calling property's name. With no subscribers, the
        /// null-conditional call does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
