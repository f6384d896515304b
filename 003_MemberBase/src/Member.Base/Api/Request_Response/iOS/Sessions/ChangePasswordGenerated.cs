/*
 * Request and response for changing a password. Both sides carry a Serialize.User.Password under
 * user, with no EmitDefaultValue setting, so a null user is still written.
 */
using Member.Base.Api.Models.Serialize.User;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Sessions.ChangePassword
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        [DataMember(Name = "user")]
        public Member.Base.Api.Models.Serialize.User.Password User { get; set; }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        [DataMember(Name = "user")]
        public Member.Base.Api.Models.Serialize.User.Password User { get; set; }
    }
}
