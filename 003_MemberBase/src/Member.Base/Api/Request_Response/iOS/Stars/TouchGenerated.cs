/*
 * Request and response for the star touch call. Both sides carry the same Serialize.Star.Form
 * under star, which is written even when null.
 */
using Member.Base.Api.Models.Serialize.Star;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Stars.Touch
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        [DataMember(Name = "star")]
        public Member.Base.Api.Models.Serialize.Star.Form Star { get; set; }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        [DataMember(Name = "star")]
        public Member.Base.Api.Models.Serialize.Star.Form Star { get; set; }
    }
}
