/*
 * Describes one mobile app section with its section value, an optional title and a visibility flag
 * that is always written. The service categories it holds are left out when the list is null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.MobileApplicationSection
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "section")]
        public Section Section { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        [DataMember(Name = "visible")]
        public bool Visible { get; set; }

        [DataMember(Name = "service_categories", EmitDefaultValue = false)]
        public List<ServiceCategory.Index> ServiceCategories { get; set; }
    }
}
