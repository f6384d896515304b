/*
 * A workout as the API sends it. Its JSON keys map onto these properties through the DataMember
 * names. The landing image URL is also offered to the UI as an image source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Xamarin.Forms;

namespace Member.Base.Api.Models.Serialize.Workout
{
    [DataContract]
    public class Show
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        /// <summary>
        /// EmitDefaultValue = false leaves this member, and the other members marked the same way,
        /// out of the written JSON while it holds its default, such as null.
        /// </summary>
        [DataMember(Name = "sub_title", EmitDefaultValue = false)]
        public string SubTitle { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "landing_image_url", EmitDefaultValue = false)]
        public string LandingImageUrl { get; set; }

        [DataMember(Name = "video_url", EmitDefaultValue = false)]
        public string VideoUrl { get; set; }

        /// <summary>Seconds the whole workout takes.</summary>
        [DataMember(Name = "total_time", EmitDefaultValue = false)]
        public long? TotalTime { get; set; }

        [DataMember(Name = "starred")]
        public bool Starred { get; set; }

        [DataMember(Name = "excercises", EmitDefaultValue = false)]
        public List<Excercise.Show> Excercises { get; set; } = new List<Excercise.Show>();

        /// <summary>
        /// This property is not serialized. It is computed on every read from LandingImageUrl
        /// through Index.ImageSourceOf, so it follows later changes to the URL.
        /// </summary>
        [IgnoreDataMember]
        public ImageSource LandingImageSource => Index.ImageSourceOf(LandingImageUrl);
    }
}
