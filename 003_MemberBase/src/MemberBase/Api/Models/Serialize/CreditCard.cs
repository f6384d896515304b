/*
 * A minimal credit card entry from the API: an optional id and title, each left out of the output
 * when null.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using NodaTime;
using NodaTime.Text;
using Member.Base.Api.Models.Serialize;

namespace Member.Base.Api.Models.Serialize.CreditCard
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }
        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }
    }
}
