/*
 * Defines the sign-in request and response. The request holds several optional credential shapes:
 * a token string, a club id, two nested token objects, email and password, and a role list. Every
 * top-level request member is EmitDefaultValue = false, so only the members the caller sets reach
 * the body. The response may return a user, club, identity and a list of users.
 */
using Member.Base.Api.Models.Serialize.User;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Api.Models.Serialize.Identity;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Sessions.Auth
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        /// <summary>
        /// With only Email and Password set, the body holds just email and password, and every
        /// other key is dropped.
        /// </summary>
        [DataMember(Name = "brasalia_token", EmitDefaultValue = false)]
        public string BrasaliaToken { get; set; }
        [DataMember(Name = "club_id", EmitDefaultValue = false)]
        public long? ClubId { get; set; }
        [DataMember(Name = "dll", EmitDefaultValue = false)]
        public DllHash Dll { get; set; }

        [DataContract]
        public class DllHash
        {
            public DllHash() {}
            /// <summary>
            /// These three have no EmitDefaultValue = false, so once Dll is set, code, token and
            /// redirect_url are all written, with null for any left unset.
            /// </summary>
            [DataMember(Name = "code")]
            public string Code { get; set; }
            [DataMember(Name = "token")]
            public string Token { get; set; }
            [DataMember(Name = "redirect_url")]
            public string RedirectUrl { get; set; }
        }
        [DataMember(Name = "weltenex", EmitDefaultValue = false)]
        public WeltenexHash Weltenex { get; set; }

        [DataContract]
        public class WeltenexHash
        {
            public WeltenexHash() {}
            /// <summary>
            /// Token is written even when null whenever Weltenex is set.
            /// </summary>
            [DataMember(Name = "token")]
            public string Token { get; set; }
        }
        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }
        [DataMember(Name = "password", EmitDefaultValue = false)]
        public string Password { get; set; }
        /// <summary>
        /// Only a null list is omitted. An empty list is not the default value, so it is sent as an
        /// empty array.
        /// </summary>
        [DataMember(Name = "roles", EmitDefaultValue = false)]
        public List<string> Roles { get; set; }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        /// <summary>
        /// Any of these four members may be absent in the reply and then stay null after reading,
        /// so callers must check each one.
        /// </summary>
        [DataMember(Name = "user", EmitDefaultValue = false)]
        public Member.Base.Api.Models.Serialize.User.Auth User { get; set; }
        [DataMember(Name = "club", EmitDefaultValue = false)]
        public Member.Base.Api.Models.Serialize.Club.Auth Club { get; set; }
        [DataMember(Name = "identity", EmitDefaultValue = false)]
        public Member.Base.Api.Models.Serialize.Identity.Auth Identity { get; set; }
        [DataMember(Name = "users", EmitDefaultValue = false)]
        public List<Member.Base.Api.Models.Serialize.User.Auth> Users { get; set; }
    }
}
