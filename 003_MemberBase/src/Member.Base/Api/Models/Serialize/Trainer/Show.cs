using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Member.Base.Api.Models.Serialize.Trainer
{
    [DataContract]
    public class Show
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "bio", EmitDefaultValue = false)]
        public string Bio { get; set; }

        [DataMember(Name = "qualifications", EmitDefaultValue = false)]
        public string Qualifications { get; set; }

        [DataMember(Name = "image", EmitDefaultValue = false)]
        public App.Platform.Api.Fields.Attachment Image { get; set; }

        [DataMember(Name = "cover_photo", EmitDefaultValue = false)]
        public App.Platform.Api.Fields.Attachment CoverPhoto { get; set; }

        private string firstName;

        /// <summary>The trainer's first name; the first word of <see cref="Name"/> when the server does not send it.</summary>
        [DataMember(Name = "first_name", EmitDefaultValue = false)]
        public string FirstName
        {
            get => firstName ?? Name?.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            set => firstName = value;
        }

        private string initials;

        /// <summary>Short form of the name shown where space is tight; made from <see cref="Name"/> when the server does not send it.</summary>
        [DataMember(Name = "initials", EmitDefaultValue = false)]
        public string Initials
        {
            get => initials ?? string.Concat((Name ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Take(2).Select(x => char.ToUpper(x[0])));
            set => initials = value;
        }
    }
}
