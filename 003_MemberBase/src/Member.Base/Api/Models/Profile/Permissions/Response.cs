using Member.Base.Api.Models.Serialize.Client;
using Member.Base.Api.Models.Serialize.Profile;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Profile.Permissions
{
    [DataContract]
    public class Response : App.Platform.Api.ResponseMessage
    {
        /// <summary>
        /// Returns the whole profile form, not only the permissions hash sent in the request.
        /// </summary>
        [DataMember(Name = "user")]
        public Member.Base.Api.Models.Serialize.Profile.Form User { get; set; }
    }
}
