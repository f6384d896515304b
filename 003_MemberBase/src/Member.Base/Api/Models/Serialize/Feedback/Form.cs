/*
 * Carries a feedback message with its text, an optional recipient user id, an attachment and a
 * list of Error.Index items. Each member is left out of the serialized payload while it is null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Feedback
{
    [DataContract]
    public class Form
    {
        [DataMember(Name = "text", EmitDefaultValue = false)]
        public string Text { get; set; }

        [DataMember(Name = "send_to_user_id", EmitDefaultValue = false)]
        public long? SendToUserId { get; set; }

        [DataMember(Name = "filename", EmitDefaultValue = false)]
        public App.Platform.Api.Fields.Attachment Filename { get; set; }

        [DataMember(Name = "errors", EmitDefaultValue = false)]
        public List<Error.Index> Errors { get; set; }
    }
}
