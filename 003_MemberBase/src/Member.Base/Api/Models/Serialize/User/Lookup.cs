/*
 * Gives a short view of a user: id and name, always written, with a title and an image url that
 * are left out when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.User
{
    [DataContract]
    public class Lookup
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        [DataMember(Name = "image_url", EmitDefaultValue = false)]
        public string ImageUrl { get; set; }
    }
}
