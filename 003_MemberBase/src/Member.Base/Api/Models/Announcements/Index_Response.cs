/*
 * Holds the result of an announcement listing: serialized Announcement.Index items under
 * "announcements" and an integer "count".
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using App.Platform.Api;

namespace Member.Base.Api.Models.Announcements.Index
{
    [DataContract]
    public class Response
        : App.Platform.Api.ResponseMessage
    {
        [DataMember (Name="announcements")]
        public List<Models.Serialize.Announcement.Index> Announcements { get; set; }

        [DataMember (Name="count")]
        public Int64 Count { get; set; }
    }
}
