/*
 * One door access log entry, pairing a user lookup with a door lookup; the timestamp is kept as
 * the raw string from the API.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;
using Member.Base.Api.Models.Serialize;

namespace Member.Base.Api.Models.Serialize.DoorAccessLog
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "user")]
        public User.Lookup User { get; set; }
        [DataMember(Name = "door")]
        public Door.Lookup Door { get; set; }
        [DataMember(Name = "timestamp")]
        public string Timestamp { get; set; }
    }
}
