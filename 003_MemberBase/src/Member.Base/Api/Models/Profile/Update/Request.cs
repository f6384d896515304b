using Member.Base.Api.Models.Serialize.Profile;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Profile.Update
{
    [DataContract]
    public class Request : App.Platform.Api.RequestMessage
    {
        /// <summary>
        /// Sends the full Profile.Form, the same shape the show response returns.
        /// </summary>
        [DataMember(Name = "user")]
        public Member.Base.Api.Models.Serialize.Profile.Form User { get; set; }
    }
}
