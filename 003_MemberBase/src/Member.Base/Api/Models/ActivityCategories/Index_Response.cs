/*
 * Holds the result of an activity category listing: serialized ActivityCategory.Index items under
 * "activity_categories" and an integer "count".
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using App.Platform.Api;

namespace Member.Base.Api.Models.ActivityCategories.Index
{
    [DataContract]
    public class Response
        : App.Platform.Api.ResponseMessage
    {
        [DataMember (Name="activity_categories")]
        public List<Models.Serialize.ActivityCategory.Index> ActivityCategories { get; set; }

        [DataMember (Name="count")]
        public Int64 Count { get; set; }
    }
}
