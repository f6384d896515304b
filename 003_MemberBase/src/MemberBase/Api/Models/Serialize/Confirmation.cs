/*
 * Describes a confirmation the user is asked to give, mapped from API JSON, and works out which
 * kind it really is. The wire data carries two separate discriminators: the string type and an
 * optional numeric confirmation_type. ActualConfirmationType folds them into one internal enum,
 * which is not serialized.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;
using Member.Base.Api.Models.Serialize;

namespace Member.Base.Api.Models.Serialize.Confirmation
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }
        [DataMember(Name = "type")]
        public TypeEnum Type { get; set; }
        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }
        [DataMember(Name = "text", EmitDefaultValue = false)]
        public string Text { get; set; }
        [DataMember(Name = "access_pin", EmitDefaultValue = false)]
        public string AccessPin { get; set; }
        [DataMember(Name = "norm_set", EmitDefaultValue = false)]
        public NormSet.Show NormSet { get; set; }
        [DataMember(Name = "confirmation_type", EmitDefaultValue = false)]
        public ConfirmationTypeEnum? ConfirmationType { get; set; }
        [DataMember(Name = "image_urls", EmitDefaultValue = false)]
        public string[] ImageUrls { get; set; }

        /// <summary>
        /// Checks run in a fixed order. A terms-and-conditions type wins first, then any
        /// confirmation_type, then the type values for temporary password and home location, and
        /// anything else is Invalid. For example, Type = Club with ConfirmationType = Induction
        /// gives Induction, while Type = Club with no ConfirmationType gives Invalid.
        /// </summary>
        public ActualConfirmationTypeEnum ActualConfirmationType {
            get {
                if (Type == TypeEnum.TermsAndConditions) return ActualConfirmationTypeEnum.TermsAndConditions;
                if (ConfirmationType.HasValue && ConfirmationType.Value == ConfirmationTypeEnum.HealthCommitmentStatement) return ActualConfirmationTypeEnum.HealthCommitmentStatement;
                if (ConfirmationType.HasValue && ConfirmationType.Value == ConfirmationTypeEnum.Induction) return ActualConfirmationTypeEnum.Induction;
                if (ConfirmationType.HasValue && ConfirmationType.Value == ConfirmationTypeEnum.MemberPin) return ActualConfirmationTypeEnum.MemberPin;
                if (ConfirmationType.HasValue && ConfirmationType.Value == ConfirmationTypeEnum.ImageSlides) return ActualConfirmationTypeEnum.ImageSlides;
                // Comparing a null ConfirmationType with == yields false, so this line behaves
                // like the HasValue checks above it.
                if (ConfirmationType == ConfirmationTypeEnum.Questionnaire) return ActualConfirmationTypeEnum.Questionnaire;
                if (Type == TypeEnum.TemporaryPassword) return ActualConfirmationTypeEnum.TemporaryPassword;
                if (Type == TypeEnum.HomeLocation) return ActualConfirmationTypeEnum.HomeLocation;
                return ActualConfirmationTypeEnum.Invalid;
            }
        }

        /// <summary>
        /// An internal result type with no DataContract; Invalid comes first, so it is also the
        /// enum's default value.
        /// </summary>
        public enum ActualConfirmationTypeEnum
        {
            Invalid,
            TermsAndConditions,
            HealthCommitmentStatement,
            Induction,
            MemberPin,
            TemporaryPassword,
            HomeLocation,
            Questionnaire,
            ImageSlides
        }

        [DataContract]
        public enum TypeEnum
        {
            [EnumMember(Value = "club")]
            Club,
            [EnumMember(Value = "promo")]
            Promo,
            [EnumMember(Value = "temporary_password")]
            TemporaryPassword,
            [EnumMember(Value = "details")]
            Details,
            [EnumMember(Value = "use_of_cookies")]
            UseOfCookies,
            [EnumMember(Value = "terms_and_conditions")]
            TermsAndConditions,
            [EnumMember(Value = "home_location")]
            HomeLocation
        }

        /// <summary>
        /// Each member is tied to a digit string from 0 to 4 through EnumMember, so the wire value,
        /// not the member's position, is what must match the API.
        /// </summary>
        [DataContract]
        public enum ConfirmationTypeEnum
        {
            [EnumMember(Value = "0")]
            Induction,
            [EnumMember(Value = "1")]
            MemberPin,
            [EnumMember(Value = "2")]
            HealthCommitmentStatement,
            [EnumMember(Value = "3")]
            Questionnaire,
            [EnumMember(Value = "4")]
            ImageSlides
        }
    }
}
