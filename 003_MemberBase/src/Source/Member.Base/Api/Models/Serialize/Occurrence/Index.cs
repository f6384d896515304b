/*
 * Holds the list form of an occurrence. It has the same timing, place, service and membership
 * fields as Occurrence.Form, but lacks the errors, warnings, room map and livestream members and
 * the flags built on them. Duration, Place and IsPast are computed the same way as in
 * Occurrence.Form. Under the opt-in rule of a DataContract class, these three are never written
 * out, because they have neither a DataMember nor a JsonProperty attribute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NodaTime;

namespace Member.Base.Api.Models.Serialize.Occurrence
{
    [DataContract]
    public class Index: IOccurrence
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "occurs_at")]
        public Instant OccursAt { get; set; }

        [DataMember(Name = "duration_in_hours")]
        public long DurationInHours { get; set; }

        [DataMember(Name = "duration_in_minutes")]
        public long DurationInMinutes { get; set; }

        [DataMember(Name = "trainer_name")]
        public string TrainerName { get; set; }

        [DataMember(Name = "location_name")]
        public string LocationName { get; set; }

        [DataMember(Name = "sub_location_name", EmitDefaultValue = false)]
        public string SubLocationName { get; set; }

        [DataMember(Name = "service_logo_url", EmitDefaultValue = false)]
        public string ServiceLogoUrl { get; set; }

        [DataMember(Name = "service_title")]
        public string ServiceTitle { get; set; }

        [DataMember(Name = "service_description", EmitDefaultValue = false)]
        public string ServiceDescription { get; set; }

        [DataMember(Name = "service_group_size")]
        public long ServiceGroupSize { get; set; }

        [DataMember(Name = "attended_clients_count")]
        public long AttendedClientsCount { get; set; }

        [DataMember(Name = "service_id")]
        public long ServiceId { get; set; }

        [DataMember(Name = "service_category_id")]
        public long ServiceCategoryId { get; set; }

        [DataMember(Name = "position_on_waiting_list")]
        public long PositionOnWaitingList { get; set; }

        [DataMember(Name = "is_joined")]
        public bool IsJoined { get; set; }

        [DataMember(Name = "is_waiting")]
        public bool IsWaiting { get; set; }

        [DataMember(Name = "is_readonly")]
        public bool IsReadonly { get; set; }

        [DataMember(Name = "is_requested")]
        public bool IsRequested { get; set; }

        [DataMember(Name = "lock_version")]
        public long LockVersion { get; set; }

        /// <summary>
        /// Unlike in Occurrence.Form, this member has no EmitDefaultValue = false, so a null value
        /// is written out as null instead of being omitted.
        /// </summary>
        [DataMember(Name = "restrict_to_book_in_advance_time_in_hours")]
        public long? RestrictToBookInAdvanceTimeInHours { get; set; }

        [DataMember(Name = "actions")]
        public List<Action> Actions { get; set; }

        /// <summary>
        /// Stays true when show_free_spaces is absent from the payload, because Json.NET keeps the
        /// initializer value for missing keys.
        /// </summary>
        [JsonProperty("show_free_spaces")]
        public bool ShowFreeSpaces { get; set; } = true;

        [JsonProperty("seconds_until_booking_open")]
        public int SecondsUntilBookingOpen { get; set; }

        /// <summary>
        /// Adds hours and minutes, so 2 and 15 give a Duration of 2:15:00.
        /// </summary>
        public Duration Duration => Duration.FromHours(DurationInHours) + Duration.FromMinutes(DurationInMinutes);
        /// <summary>
        /// Equal names give the location alone; different names give "Location (SubLocation)".
        /// </summary>
        public string Place => LocationName == SubLocationName ? $"{LocationName}" : $"{LocationName} ({SubLocationName})";
        /// <summary>
        /// Resolves the clock again on each read, so the answer follows the current time.
        /// </summary>
        public bool IsPast => OccursAt < App.Platform.Ioc.Resolver.Resolve<App.Platform.Clock>().Now;
    }
}
