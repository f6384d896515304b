/*
 * Holds the result of an announcement category listing: serialized AnnouncementCategory.Index
 * items under "announcement_categories" and an integer "count".
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using App.Platform.Api;

namespace Member.Base.Api.Models.AnnouncementCategories.Index
{
    [DataContract]
    public class Response
        : App.Platform.Api.ResponseMessage
    {
        [DataMember (Name="announcement_categories")]
        public List<Models.Serialize.AnnouncementCategory.Index> AnnouncementCategories { get; set; }

        [DataMember (Name="count")]
        public Int64 Count { get; set; }
    }
}
