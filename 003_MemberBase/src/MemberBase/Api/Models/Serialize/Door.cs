/*
 * A short reference to a door as the API returns it: id, title, description and image URL, all
 * bound by their DataMember names.
 */
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using NodaTime;
using NodaTime.Text;
using Member.Base.Api.Models.Serialize;

namespace Member.Base.Api.Models.Serialize.Door
{
    [DataContract]
    public class Lookup
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "title")]
        public string Title { get; set; }
        [DataMember(Name = "description")]
        public string Description { get; set; }
        [DataMember(Name = "image_url")]
        public string ImageUrl { get; set; }
    }
}
