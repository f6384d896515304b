/*
 * Request and response for switching to another account by user id. The response has the same four
 * members as the sign-in reply, but none is marked EmitDefaultValue = false, so each is written
 * even when null.
 */
using Member.Base.Api.Models.Serialize.User;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Api.Models.Serialize.Identity;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Sessions.SwitchAccount
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        /// <summary>
        /// UserId is a non-nullable long with no ignore setting, so it is always sent, as 0 if
        /// never set.
        /// </summary>
        [DataMember(Name = "user_id")]
        public long UserId { get; set; }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        /// <summary>
        /// Unlike the sign-in response, these members have no EmitDefaultValue = false, so a
        /// missing value comes through as an explicit null.
        /// </summary>
        [DataMember(Name = "user")]
        public Member.Base.Api.Models.Serialize.User.Auth User { get; set; }
        [DataMember(Name = "club")]
        public Member.Base.Api.Models.Serialize.Club.Auth Club { get; set; }
        [DataMember(Name = "identity")]
        public Member.Base.Api.Models.Serialize.Identity.Auth Identity { get; set; }
        [DataMember(Name = "users")]
        public List<Member.Base.Api.Models.Serialize.User.Auth> Users { get; set; }
    }
}
