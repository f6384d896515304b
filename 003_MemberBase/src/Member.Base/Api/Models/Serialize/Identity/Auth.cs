/*
 * Holds one token string under the key brasalia_token, left out of the payload when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Identity
{
    [DataContract]
    public class Auth
    {
        [DataMember(Name = "brasalia_token", EmitDefaultValue = false)]
        public string BrasaliaToken { get; set; }
    }
}
