/*
 * Describes one mobile app button: its button and section values from the MobileApplicationSection
 * namespace, optional name and title, an optional area section and service category, and a
 * visibility flag. Id, button, section and visible are always written, even when false or zero.
 * The other members are left out of the payload while null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.MobileApplicationButton
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "button")]
        public MobileApplicationSection.Button Button { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        [DataMember(Name = "section")]
        public MobileApplicationSection.Section Section { get; set; }

        [DataMember(Name = "area_section", EmitDefaultValue = false)]
        public MobileApplicationSection.AreaSection? AreaSection { get; set; }

        [DataMember(Name = "service_category", EmitDefaultValue = false)]
        public ServiceCategory.Index ServiceCategory { get; set; }

        [DataMember(Name = "visible")]
        public bool Visible { get; set; }
    }
}
