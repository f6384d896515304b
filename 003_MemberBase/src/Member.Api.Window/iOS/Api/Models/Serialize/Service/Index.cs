/*
 * Models a service summary, including durations, optional media URLs and a starred flag. ShortName
 * is a computed property with no DataMember, so it is not serialized. It builds a short label of
 * up to three characters from ServiceTitle.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Service {
	[DataContract]
	public class Index {
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		[DataMember(Name = "group_size")]
		public Int64 GroupSize { get; set; }

		[DataMember(Name = "duration_in_hours")]
		public Int64 DurationInHours { get; set; }

		[DataMember(Name = "duration_in_minutes")]
		public Int64 DurationInMinutes { get; set; }

		[DataMember(Name = "declaration", IsRequired = false, EmitDefaultValue = false)]
		public String Declaration { get; set; }

		[DataMember(Name = "logo_url", IsRequired = false, EmitDefaultValue = false)]
		public String LogoUrl { get; set; }

		[DataMember(Name = "service_image_url", IsRequired = false, EmitDefaultValue = false)]
		public String ServiceImageUrl { get; set; }

		[DataMember(Name = "video_url", IsRequired = false, EmitDefaultValue = false)]
		public String VideoUrl { get; set; }

		[DataMember(Name = "service_title")]
		public String ServiceTitle { get; set; }

		[DataMember(Name = "starred")]
		public Boolean Starred { get; set; }

		/* Things to help with short name */
		public String ShortName {
			get {
				// Null or whitespace-only titles yield an empty string.
				var trimmedName = ServiceTitle?.Trim();
				if (String.IsNullOrEmpty(trimmedName)) {
					return String.Empty;
				}

				// Splits on spaces only, dropping empty pieces, so "  yoga  for  beginners " gives
				// three words.
				var words = ServiceTitle.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length > 1) {
					// With two or more words, the result is the upper-cased first letter of up to
					// three words: "yoga for beginners" gives "YFB", and "a b c d" gives "ABC".
					return new String(words.Take(3).Select(x => Char.ToUpper(x[0])).ToArray());
				}

				// A single word falls back to its own capitals, up to three: "FitBox" gives "FB".
				var upperCaseChars = trimmedName.ToCharArray().Where(Char.IsUpper).Take(3).ToArray();
				if (upperCaseChars.Length > 1) {
					return new String(upperCaseChars);
				}

				// With fewer than two capitals, the result is the first character as written, so
				// "pilates" gives "p".
				return trimmedName[0].ToString();
			}
		}

	}
}
