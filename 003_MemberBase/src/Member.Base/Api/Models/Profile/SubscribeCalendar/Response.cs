using Member.Base.Api.Models.Serialize.Error;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Profile.SubscribeCalendar
{
    [DataContract]
    public class Response : App.Platform.Api.ResponseMessage
    {
        [DataMember(Name = "subscribable_calendar_link", EmitDefaultValue = false)]
        public string SubscribableCalendarLink { get; set; }

        /// <summary>
        /// Unlike the link, errors has no EmitDefaultValue false, so this attribute never drops the
        /// key even when the list is null.
        /// </summary>
        [DataMember(Name = "errors")]
        public List<Member.Base.Api.Models.Serialize.Error.Index> Errors { get; set; }
    }
}
