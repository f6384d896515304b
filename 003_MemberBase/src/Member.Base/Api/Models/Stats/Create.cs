using App.Platform.Api;
using System.Runtime.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;



namespace Member.Base.Api.Models.Stats.Create
{
    /// <summary>
    /// Both members are nullable and omitted when null, so an unset Id or Type is dropped rather
    /// than sent as 0.
    /// </summary>
    [DataContract]
    public class DataItem
    {
        /// <summary>
        /// C# identifiers cannot hold "::", so member names use underscores. The EnumMember value
        /// carries the real type string.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        [DataContract]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum HeritageWorkoutsWorkout for "Heritage::Workouts::Workout"
            /// </summary>
            [EnumMember(Value = "Heritage::Workouts::Workout")]
            Heritage_Workouts_Workout = 0,

            /// <summary>
            /// Enum HeritageMediaAnnouncement for "Heritage::Media::Announcement"
            /// </summary>
            [EnumMember(Value = "Heritage::Media::Announcement")]
            Heritage_Media_Announcement = 1
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = false)]
        public TypeEnum? Type { get; set; }
    }
}
