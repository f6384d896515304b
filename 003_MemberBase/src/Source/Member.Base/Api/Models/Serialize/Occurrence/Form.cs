/*
 * Holds one scheduled occurrence together with the errors and warnings attached to it in the
 * payload. The serialized members carry timing, place, service details, counts and the member's
 * joined, waiting or requested state. The computed properties at the end are derived from these
 * members and have no DataMember or JsonProperty attribute, so they are never written out. Each
 * flag scans its list for one exact Type code, so several flags can be true at once. Duration,
 * Place and IsPast turn the raw hours, minutes, location names and start instant into ready
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Member.Base.Api.Models.Serialize.OccurrenceClientSpot;
using Newtonsoft.Json;
using NodaTime;

namespace Member.Base.Api.Models.Serialize.Occurrence
{
    [DataContract]
    public class Form: IOccurrence
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        /// <summary>
        /// OccursAt is not nullable, so a missing key leaves it at the NodaTime default, the Unix
        /// epoch. IsPast compares this value with the current clock.
        /// </summary>
        [DataMember(Name = "occurs_at")]
        public Instant OccursAt { get; set; }

        /// <summary>
        /// Hours and minutes arrive as separate values and are summed by Duration below. Neither is
        /// normalised, so 0 hours with 90 minutes is accepted as it stands.
        /// </summary>
        [DataMember(Name = "duration_in_hours")]
        public long DurationInHours { get; set; }

        [DataMember(Name = "duration_in_minutes")]
        public long DurationInMinutes { get; set; }

        [DataMember(Name = "trainer_name")]
        public string TrainerName { get; set; }

        [DataMember(Name = "location_name")]
        public string LocationName { get; set; }

        /// <summary>
        /// Omitted when null. Place compares it with LocationName to decide whether to append it in
        /// parentheses.
        /// </summary>
        [DataMember(Name = "sub_location_name", EmitDefaultValue = false)]
        public string SubLocationName { get; set; }

        [DataMember(Name = "service_logo_url", EmitDefaultValue = false)]
        public string ServiceLogoUrl { get; set; }

        [DataMember(Name = "service_title")]
        public string ServiceTitle { get; set; }

        [DataMember(Name = "service_id")]
        public long ServiceId { get; set; }

        [DataMember(Name = "service_category_id")]
        public long ServiceCategoryId { get; set; }

        [DataMember(Name = "service_description", EmitDefaultValue = false)]
        public string ServiceDescription { get; set; }

        [DataMember(Name = "service_group_size")]
        public long ServiceGroupSize { get; set; }

        [DataMember(Name = "attended_clients_count")]
        public long AttendedClientsCount { get; set; }

        /// <summary>
        /// Nullable, so an absent value stays distinct from 0, and null is omitted on output.
        /// </summary>
        [DataMember(Name = "restrict_to_book_in_advance_time_in_hours", EmitDefaultValue = false)]
        public long? RestrictToBookInAdvanceTimeInHours { get; set; }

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

        [DataMember(Name = "with_room_map")]
        public bool WithRoomMap { get; set; }

        [DataMember(Name = "room_map_spot_id", EmitDefaultValue = false)]
        public long? RoomMapSpotId { get; set; }

        [DataMember(Name = "room_map_spot_number", EmitDefaultValue = false)]
        public long? RoomMapSpotNumber { get; set; }

        [DataMember(Name = "livestream_url", EmitDefaultValue = false)]
        public string LivestreamUrl { get; set; }

        [DataMember(Name = "livestream_origin", EmitDefaultValue = false)]
        public string LivestreamOrigin { get; set; }

        [DataMember(Name = "livestream_youtube_id", EmitDefaultValue = false)]
        public string LivestreamYoutubeId { get; set; }

        [DataMember(Name = "actions")]
        public List<Action> Actions { get; set; }

        /// <summary>
        /// Errors and Warnings must be non-null before any flag below is read, because
        /// Enumerable.Any throws ArgumentNullException on a null source. Both lists are written
        /// even when null.
        /// </summary>
        [DataMember(Name = "errors")]
        public List<Error> Errors { get; set; }

        [DataMember(Name = "warnings")]
        public List<Error> Warnings { get; set; }

        /// <summary>
        /// Read and written through Json.NET's JsonProperty instead of DataMember. The initializer
        /// keeps it true whenever the payload omits show_free_spaces, so only an explicit false
        /// turns it off.
        /// </summary>
        [JsonProperty("show_free_spaces")]
        public bool ShowFreeSpaces { get; set; } = true;

        /// <summary>
        /// Also serialized through JsonProperty. It is an int, so a missing key leaves it at 0.
        /// </summary>
        [JsonProperty("seconds_until_booking_open")]
        public int SecondsUntilBookingOpen { get; set; }

        /// <summary>
        /// Each flag is true when any entry in Errors has exactly this Type, using ordinal,
        /// case-sensitive equality. If Errors holds one entry with Type "past",
        /// ClassHasAlreadyStartedViolation is true and every other error flag is false. Because the
        /// match is exact, a "booking_limit_exceeded_for_service_category" entry sets only
        /// FutureBookingServiceLimitViolated, not FutureBookingLimitViolated. Every read rescans
        /// the list.
        /// </summary>
        public bool TimeFrameViolated => Errors.Any(e => e.Type == "advance_time_restriction");
        public bool DailyBookingLimitViolated => Errors.Any(e => e.Type == "booking_per_day_limit_exceeded");
        public bool DailyBookingServiceLimitViolated => Errors.Any(e => e.Type == "booking_per_day_limit_exceeded_for_service_category");
        public bool AlreadyCancelled => Errors.Any(e => e.Type == "cancelled");
        public bool UnknownError => Errors.Any(e => e.Type == "is_incorrect");
        public bool DuplicatedBookingViolated => Errors.Any(e => e.Type == "taken");
        public bool AlreadyRefunded => Errors.Any(e => e.Type == "is_already_refunded");
        public bool FutureBookingLimitViolated => Errors.Any(e => e.Type == "booking_limit_exceeded");
        public bool FutureBookingServiceLimitViolated => Errors.Any(e => e.Type == "booking_limit_exceeded_for_service_category");
        public bool LocationTrainersLimitExcessViolation => Errors.Any(e => e.Type == "location_trainers_limit_excess");
        public bool LocationClientsLimitExcessViolated => Errors.Any(e => e.Type == "location_clients_limit_excess");
        public bool ClientAgeViolated => Errors.Any(e => e.Type == "age_restriction");
        public bool StrikePeriodViolated => Errors.Any(e => e.Type == "strike_out");
        public bool SpotUnavailable => Errors.Any(e => e.Type == "spot_unavailable");
        public bool WaitListLimit => Errors.Any(e => e.Type == "wait_list_limit");
        public bool ClassHasAlreadyStartedViolation => Errors.Any(e => e.Type == "past");
        public bool WaitListNotEnabled => Errors.Any(e => e.Type == "not_supported");
        public bool AttendeesCountViolated => Errors.Any(e => e.Type == "excess");
        public bool WorkingHoursViolated => Errors.Any(e => e.Type == "working_hours_violation");
        public bool CreditsViolated => Errors.Any(e => e.Type == "not_enough_credits");
        public bool AlreadyBookedViolated => Errors.Any(e => e.Type == "conflicts");
        public bool CreditsCannotUsed => Errors.Any(e => e.Type == "credits_cannot_used");
        public bool ScheduleViolated => Errors.Any(e => e.Type == "spare_schedule_violation");
        /// <summary>
        /// The Warning flags repeat the same codes against Warnings. A code can therefore show up
        /// as an error, a warning or both, and each side is read on its own.
        /// </summary>
        public bool TimeFrameViolatedWarning => Warnings.Any(e => e.Type == "advance_time_restriction");
        public bool DailyBookingLimitViolatedWarning => Warnings.Any(e => e.Type == "booking_per_day_limit_exceeded");
        public bool DailyBookingServiceLimitViolatedWarning => Warnings.Any(e => e.Type == "booking_per_day_limit_exceeded_for_service_category");
        public bool AlreadyCancelledWarning => Warnings.Any(e => e.Type == "cancelled");
        public bool UnknownErrorWarning => Warnings.Any(e => e.Type == "is_incorrect");
        public bool DuplicatedBookingViolatedWarning => Warnings.Any(e => e.Type == "taken");
        public bool AlreadyRefundedWarning => Warnings.Any(e => e.Type == "is_already_refunded");
        public bool FutureBookingLimitViolatedWarning => Warnings.Any(e => e.Type == "booking_limit_exceeded");
        public bool FutureBookingServiceLimitViolatedWarning => Warnings.Any(e => e.Type == "booking_limit_exceeded_for_service_category");
        public bool LocationTrainersLimitExcessViolationWarning => Warnings.Any(e => e.Type == "location_trainers_limit_excess");
        public bool LocationClientsLimitExcessViolatedWarning => Warnings.Any(e => e.Type == "location_clients_limit_excess");
        public bool ClientAgeViolatedWarning => Warnings.Any(e => e.Type == "age_restriction");
        public bool StrikePeriodViolatedWarning => Warnings.Any(e => e.Type == "strike_out");
        public bool SpotUnavailableWarning => Warnings.Any(e => e.Type == "spot_unavailable");
        public bool WaitListLimitWarning => Warnings.Any(e => e.Type == "wait_list_limit");
        public bool ClassHasAlreadyStartedViolationWarning => Warnings.Any(e => e.Type == "past");
        public bool WaitListNotEnabledWarning => Warnings.Any(e => e.Type == "not_supported");
        public bool AttendeesCountViolatedWarning => Warnings.Any(e => e.Type == "excess");
        public bool WorkingHoursViolatedWarning => Warnings.Any(e => e.Type == "working_hours_violation");
        public bool CreditsViolatedWarning => Warnings.Any(e => e.Type == "not_enough_credits");
        public bool AlreadyBookedViolatedWarning => Warnings.Any(e => e.Type == "conflicts");
        public bool CreditsCannotUsedWarning => Warnings.Any(e => e.Type == "credits_cannot_used");
        public bool ScheduleViolatedWarning => Warnings.Any(e => e.Type == "spare_schedule_violation");
        /// <summary>
        /// "waiting_list_conflicts" is checked only among warnings; no error flag matches it.
        /// </summary>
        public bool WaitingListConflicts => Warnings.Any(e => e.Type == "waiting_list_conflicts");

        /// <summary>
        /// Adds the two duration fields: 1 hour and 30 minutes give a Duration of 1:30:00, and 0
        /// hours with 90 minutes give the same result.
        /// </summary>
        public Duration Duration => Duration.FromHours(DurationInHours) + Duration.FromMinutes(DurationInMinutes);

        /// <summary>
        /// Shows the location alone when both names are equal, and otherwise appends the
        /// sub-location in parentheses. For example, "Main" and "Studio A" give "Main (Studio A)",
        /// while "Main" and "Main" give "Main".
        /// </summary>
        public string Place => LocationName == SubLocationName ? $"{LocationName}" : $"{LocationName} ({SubLocationName})";

        /// <summary>
        /// Resolves the platform clock from the IoC resolver on every read and compares OccursAt
        /// with its Now. The result therefore turns from false to true once the start time passes,
        /// without any change to the object.
        /// </summary>
        public bool IsPast => OccursAt < App.Platform.Ioc.Resolver.Resolve<App.Platform.Clock>().Now;
    }
}
