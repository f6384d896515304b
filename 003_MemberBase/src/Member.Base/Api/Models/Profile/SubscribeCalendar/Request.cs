using Member.Base.Api.Models.Serialize.Error;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Profile.SubscribeCalendar
{
    [DataContract]
    public class Request : App.Platform.Api.RequestMessage
    {
        /// <summary>
        /// Null omits force; an explicit false is still sent, because only null is the default.
        /// </summary>
        [DataMember(Name = "force", EmitDefaultValue = false)]
        public bool? Force { get; set; }
    }
}
