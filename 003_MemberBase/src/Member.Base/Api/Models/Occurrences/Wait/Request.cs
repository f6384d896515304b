using Member.Base.Api.Models.Serialize.Occurrence;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.Wait
{
    [DataContract]
    public class Request : App.Platform.Api.RequestMessage
    {
        /// <summary>
        /// Same contract as the show request: client_id is left out when null.
        /// </summary>
        [DataMember(Name = "client_id", EmitDefaultValue = false)]
        public long? ClientId { get; set; }
    }
}
