/*
 * Request and response for a forgotten-password call. The email is nested under user and is
 * written even when null, and the response adds no fields to its ResponseMessage base.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Sessions.ForgotPassword
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        [DataMember(Name = "user")]
        public UserHash User { get; set; }

        [DataContract]
        public class UserHash
        {
            public UserHash() {}
            [DataMember(Name = "email")]
            public string Email { get; set; }
        }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
    }
}
