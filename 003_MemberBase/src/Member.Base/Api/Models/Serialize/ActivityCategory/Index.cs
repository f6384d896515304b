/*
 * Activity category as received from the API, plus a ShortName label computed locally; ShortName
 * has no DataMember, so it is never serialized.
 */
using System.Linq;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ActivityCategory
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "logo_url", EmitDefaultValue = false)]
        public string LogoUrl { get; set; }

        /// <summary>
        /// A trimmed name of 9 or fewer characters is upper-cased ("Yoga" → "YOGA"). A longer name
        /// of several words takes the upper-cased first letter of up to three words ("High
        /// Intensity Interval Training" → "HII"). A longer single word takes up to three capitals
        /// ("CrossFitTraining" → "CFT"), or just its first character when it has fewer than two
        /// capitals.
        /// </summary>
        public string ShortName
        {
            get
            {
                var text = Name?.Trim();

                if (string.IsNullOrEmpty(text))
                {
                    return string.Empty;
                }

                if (text.Length <= 9)
                {
                    return text.ToUpper();
                }

                var words = Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (words.Length > 1)
                {
                    return string.Join(string.Empty, words.Take(3).Select(x => char.ToUpper(x[0])));
                }

                var largeCaps = text.ToCharArray().Where(char.IsUpper).Take(3).ToArray();

                if (largeCaps.Length > 1)
                {
                    return new string(largeCaps);
                }

                return text[0].ToString();
            }
        }
    }
}
