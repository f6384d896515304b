/*
 * A directory entry for a location as read from the API, plus three computed properties that look
 * up the matching location in the runtime settings. On every read, each of Title, Lng and Lat
 * resolves IRuntimeSettingsService from the IoC resolver. Each then searches Locations.All for the
 * entry whose RealId equals LocationId, so the results follow whatever the settings service
 * currently holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using NodaTime;
using NodaTime.Text;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.DirectoryOpeningHours;
using Member.Base.Services;

namespace Member.Base.Api.Models.Serialize.Directory
{
    [DataContract]
    public class Show
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "location_id")]
        public long LocationId { get; set; }
        [DataMember(Name = "description")]
        public string Description { get; set; }
        [DataMember(Name = "image_url")]
        public string ImageUrl { get; set; }
        [DataMember(Name = "address", EmitDefaultValue = false)]
        public string Address { get; set; }
        [DataMember(Name = "postcode", EmitDefaultValue = false)]
        public string Postcode { get; set; }
        [DataMember(Name = "phone_no", EmitDefaultValue = false)]
        public string PhoneNo { get; set; }
        [DataMember(Name = "cover_image_urls", EmitDefaultValue = false)]
        public List<string> CoverImageUrls { get; set; }
        [DataMember(Name = "schedule_pdf_url", EmitDefaultValue = false)]
        public string SchedulePdfUrl { get; set; }
        [DataMember(Name = "link_to_pdf_enabled", EmitDefaultValue = false)]
        public bool? LinkToPdfEnabled { get; set; }
        [DataMember(Name = "service_category", EmitDefaultValue = false)]
        public ServiceCategory.Index ServiceCategory { get; set; }
        [DataMember(Name = "link_to_schedule_enabled")]
        public bool LinkToScheduleEnabled { get; set; }
        [DataMember(Name = "opening_hours", EmitDefaultValue = false)]
        public List<DirectoryOpeningHours.Index> OpeningHours { get; set; }

        /// <summary>
        /// Any null along the chain (no Locations, no All, or no match) yields null, and Title then
        /// falls back to Address. For example, LocationId 7 with no location whose RealId is 7
        /// shows the address.
        /// </summary>
        public string Title =>
            App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations?.All?.FirstOrDefault(x => x.RealId == LocationId)?.Name ?? Address;

        /// <summary>
        /// Lng and Lat give null rather than throwing when no location matches.
        /// </summary>
        public float? Lng => 
            App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations?.All?.FirstOrDefault(x => x.RealId == LocationId)?.Longitude;

        public float? Lat =>
            App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations?.All?.FirstOrDefault(x => x.RealId == LocationId)?.Latitude;
    }
}
