/*
 * Describes a user in the Auth shape: id and name are always written. Email, image url, club name,
 * home location id and access pin are optional and left out when null. The home location is a
 * plain long? id, not a Location.Index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.User
{
    [DataContract]
    public class Auth
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }

        [DataMember(Name = "image_url", EmitDefaultValue = false)]
        public string ImageUrl { get; set; }

        [DataMember(Name = "club_name", EmitDefaultValue = false)]
        public string ClubName { get; set; }

        [DataMember(Name = "home_location_id", EmitDefaultValue = false)]
        public long? HomeLocationId { get; set; }

        [DataMember(Name = "access_pin", EmitDefaultValue = false)]
        public string AccessPin { get; set; }
    }
}
