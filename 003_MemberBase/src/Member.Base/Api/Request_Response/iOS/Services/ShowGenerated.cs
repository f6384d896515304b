/*
 * Request and response for fetching one service. The request has no fields of its own, and the
 * response carries a single Serialize.Service.Show under service, which is written even when null.
 */
using Member.Base.Api.Models.Serialize.Service;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Services.Show
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        [DataMember(Name = "service")]
        public Member.Base.Api.Models.Serialize.Service.Show Service { get; set; }
    }
}
