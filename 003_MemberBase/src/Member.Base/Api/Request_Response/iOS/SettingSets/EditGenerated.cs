/*
 * Request and response for reading a setting set. The request has no fields, and the response
 * returns a list of permission strings under permissions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.SettingSets.Edit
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
        [DataMember(Name = "permissions")]
        public List<string> Permissions { get; set; }
    }
}
