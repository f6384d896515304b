/*
 * Data contract for a JSON object with a numeric id, a title, a description, image and link URLs
 * and a creation instant.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.FeedItem
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        /// <summary>
        /// Null members are left out when written, while Id, a plain number, is always written, as
        /// 0 when unset.
        /// </summary>
        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "image_url", EmitDefaultValue = false)]
        public string ImageUrl { get; set; }

        [DataMember(Name = "url", EmitDefaultValue = false)]
        public string Url { get; set; }

        [DataMember(Name = "created_at", EmitDefaultValue = false)]
        public NodaTime.Instant? CreatedAt { get; set; }
    }
}
