/*
 * Carries a star flag for one item, named by a type and an id. All three members are always
 * written, so a starred value of false goes out as false rather than being dropped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Star
{
    [DataContract]
    public class Form
    {
        /// <summary>
        /// Each type travels as its EnumMember string. Renaming a member or changing its number
        /// leaves the payload unchanged, but editing the string changes what the server receives.
        /// </summary>
        [DataContract]
        public enum StarrableTypeEnum
        {
            [EnumMember(Value = "Heritage::Workouts::Workout")]
            Workout = 0,

            [EnumMember(Value = "Heritage::Workouts::WorkoutCategory")]
            WorkoutCategory = 1,

            [EnumMember(Value = "Heritage::Media::Announcement")]
            Announcement = 2,

            [EnumMember(Value = "Heritage::Media::AnnouncementCategory")]
            AnnouncementCategory = 3,

            [EnumMember(Value = "Heritage::Services::Service")]
            Service = 4,

            [EnumMember(Value = "Heritage::Shop::ContentProviderCategory")]
            ContentProviderCategory = 5,

            [EnumMember(Value = "Heritage::Shop::ContentProviderProduct")]
            ContentProviderProduct = 6,
        }

        [DataMember(Name = "starrable_type")]
        public StarrableTypeEnum StarrableType { get; set; }

        [DataMember(Name = "starrable_id")]
        public long StarrableId { get; set; }

        [DataMember(Name = "starred")]
        public bool Starred { get; set; }
    }
}
