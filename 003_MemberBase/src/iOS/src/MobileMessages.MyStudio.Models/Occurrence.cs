/*
 * Defines the actions allowed on an occurrence and a read-only view of a scheduled occurrence.
 * Timing is expressed with NodaTime Instant and Duration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NodaTime;

namespace Member.Base.Api.Models.Serialize.Occurrence
{
    [DataContract]
    public enum Action
    {
        [EnumMember(Value = "join")]
        Join,
        [EnumMember(Value = "cancel")]
        Cancel,
        [EnumMember(Value = "leave")]
        Leave,
        [EnumMember(Value = "decline")]
        Decline,
        [EnumMember(Value = "late_cancel")]
        LateCancel,
        [EnumMember(Value = "wait")]
        Wait,
        [EnumMember(Value = "precheck")]
        Precheck,
    }

    public interface IOccurrence
    {
        Instant OccursAt { get; }
        Duration Duration { get; }
        string Place { get; }
        string ServiceTitle { get; }
        long Id { get; }
        long ServiceId { get; }
        long ServiceCategoryId { get; }
        bool IsReadonly { get; }
        /// <summary>
        /// Action here resolves to the enum in this namespace, not System.Action, because members
        /// of the namespace are looked up before using imports.
        /// </summary>
        List<Action> Actions { get; }
        /// <summary>
        /// This and SecondsUntilBookingOpen are the only settable members. All other properties are
        /// get-only.
        /// </summary>
        long? RestrictToBookInAdvanceTimeInHours { get; set; }
        int SecondsUntilBookingOpen { get; set; }
    }
}
