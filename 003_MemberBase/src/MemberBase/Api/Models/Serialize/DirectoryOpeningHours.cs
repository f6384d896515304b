/*
 * An opening-hours row for a directory entry, linked by directory_id. Start and end times stay as
 * strings and are not parsed here, and a null title or time is omitted on output.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api.Fields;
using NodaTime;
using NodaTime.Text;

namespace Member.Base.Api.Models.Serialize.DirectoryOpeningHours
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "directory_id")]
        public long DirectoryId { get; set; }
        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }
        [DataMember(Name = "start_time", EmitDefaultValue = false)]
        public string StartTime { get; set; }
        [DataMember(Name = "end_time", EmitDefaultValue = false)]
        public string EndTime { get; set; }
    }
}
