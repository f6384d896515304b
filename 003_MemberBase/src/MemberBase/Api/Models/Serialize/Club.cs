/*
 * Club data exchanged with the API as opt-in DataContracts. Auth carries id, name, image and time
 * zone, and Lookup is a short title-and-image record. Settings holds the club's locale, booking
 * interval, social links, default cover images and strike lists. Only DataMember-marked properties
 * take part, under the JSON names given.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Club
{
    [DataContract]
    public class Auth
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "image_url", EmitDefaultValue = false)]
        public string ImageUrl { get; set; }
        /// <summary>
        /// The time zone travels as a plain string and is not parsed here.
        /// </summary>
        [DataMember(Name = "time_zone")]
        public string TimeZone { get; set; }
    }

    [DataContract]
    public class Lookup
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "title")]
        public string Title { get; set; }
        [DataMember(Name = "description")]
        public string Description { get; set; }
        /// <summary>
        /// Unlike Auth's image_url, this one does not set EmitDefaultValue = false, so it is not
        /// dropped on that account when null.
        /// </summary>
        [DataMember(Name = "image_url")]
        public string ImageUrl { get; set; }
    }

    [DataContract]
    public class Settings
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "locale", EmitDefaultValue = false)]
        public string Locale { get; set; }
        [DataMember(Name = "booking_minutes_interval")]
        public long BookingMinutesInterval { get; set; }
        [DataMember(Name = "facebook_url", EmitDefaultValue = false)]
        public string FacebookUrl { get; set; }
        [DataMember(Name = "twitter_url", EmitDefaultValue = false)]
        public string TwitterUrl { get; set; }
        [DataMember(Name = "instagram_url", EmitDefaultValue = false)]
        public string InstagramUrl { get; set; }
        [DataMember(Name = "client_default_cover_wall_url", EmitDefaultValue = false)]
        public string ClientDefaultCoverWallUrl { get; set; }
        [DataMember(Name = "trainer_default_cover_wall_url", EmitDefaultValue = false)]
        public string TrainerDefaultCoverWallUrl { get; set; }
        /// <summary>
        /// The strike lists hold ids as strings, while the other ids in these models are long.
        /// </summary>
        [DataMember(Name = "strike_service_category_ids")]
        public List<string> StrikeServiceCategoryIds { get; set; }
        [DataMember(Name = "strike_service_ids")]
        public List<string> StrikeServiceIds { get; set; }
        [DataMember(Name = "other_locales", EmitDefaultValue = false)]
        public List<string> OtherLocales { get; set; }
    }
}
