/*
 * Holds one communication, with its subject, body and optional delivery date, as read from or
 * written to the API; a null deliver_at is left out of the output.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;

namespace Member.Base.Api.Models.Serialize.Communication
{
    [DataContract]
    public class Show
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "subject")]
        public string Subject { get; set; }
        [DataMember(Name = "body")]
        public string Body { get; set; }
        [DataMember(Name = "deliver_at", EmitDefaultValue = false)]
        public LocalDate? DeliverAt { get; set; }
    }
}
