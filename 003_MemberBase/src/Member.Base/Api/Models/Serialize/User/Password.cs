/*
 * Carries a password change: current password, new password and its confirmation, plus a list of
 * Error.Index items. Each member is left out of the payload while null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.User
{
    [DataContract]
    public class Password
    {
        [DataMember(Name = "current_password", EmitDefaultValue = false)]
        public string CurrentPassword { get; set; }

        [DataMember(Name = "new_password", EmitDefaultValue = false)]
        public string NewPassword { get; set; }

        [DataMember(Name = "password_confirmation", EmitDefaultValue = false)]
        public string PasswordConfirmation { get; set; }

        [DataMember(Name = "errors", EmitDefaultValue = false)]
        public List<Error.Index> Errors { get; set; }
    }
}
