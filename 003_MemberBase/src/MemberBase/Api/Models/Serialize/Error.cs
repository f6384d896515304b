/*
 * Models the validation and business errors returned by the API. Index binds with Json.NET
 * JsonProperty names (on, type and options) rather than through a DataContract. Its TypeEnum lists
 * the error codes the app recognises by their wire strings. StripeErrorIndex reuses the same shape
 * but swaps in an options object that carries a client secret, a Stripe URL and a payment intent
 * token.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using NodaTime;
using NodaTime.Text;
using Member.Base.Resources;

namespace Member.Base.Api.Models.Serialize.Error
{
    public class Index
    {
        [JsonProperty("on")]
        public string On { get; set; }
        [JsonProperty("type")]
        public TypeEnum Type { get; set; }

        [JsonProperty("options")]
        public OptionsHash Options { get; set; }

        /// <summary>
        /// This class has no members, so no keys under options are kept on a plain Index.
        /// </summary>
        public class OptionsHash
        {
        }

        /// <summary>
        /// No DataContract or converter is attached here. Each EnumMember value is the code string
        /// the API sends, and binding those strings to members depends on the serializer's enum
        /// handling.
        /// </summary>
        public enum TypeEnum
        {
            [EnumMember(Value = "local_error_not_found")]
            LocalErrorNotFound,
            [EnumMember(Value = "is_incorrect")]
            IsIncorrect,
            [EnumMember(Value = "booking_allowed_in_sublocations_only")]
            BookingAllowedInSublocationsOnly,
            [EnumMember(Value = "is_not_billed")]
            IsNotBilled,
            [EnumMember(Value = "is_already_cancelled")]
            IsAlreadyCancelled,
            [EnumMember(Value = "is_already_refunded")]
            IsAlreadyRefunded,
            [EnumMember(Value = "is_earlier_then_tomorrow")]
            IsEarlierThenTomorrow,
            [EnumMember(Value = "conflicts")]
            Conflicts,
            [EnumMember(Value = "failed")]
            Failed,
            [EnumMember(Value = "taken")]
            Taken,
            [EnumMember(Value = "length")]
            Length,
            [EnumMember(Value = "confirmation")]
            Confirmation,
            [EnumMember(Value = "invalid")]
            Invalid,
            [EnumMember(Value = "presence")]
            Presence,
            [EnumMember(Value = "format")]
            Format,
            [EnumMember(Value = "duplicate")]
            Duplicate,
            [EnumMember(Value = "working_hours_violation")]
            WorkingHoursViolation,
            [EnumMember(Value = "spare_schedule_violation")]
            SpareScheduleViolation,
            [EnumMember(Value = "individual_appointment_requires_client")]
            IndividualAppointmentRequiresClient,
            [EnumMember(Value = "excess")]
            Excess,
            [EnumMember(Value = "numericality")]
            Numericality,
            [EnumMember(Value = "advance_time_restriction")]
            AdvanceTimeRestriction,
            [EnumMember(Value = "not_enough_credits")]
            NotEnoughCredits,
            [EnumMember(Value = "credits_cannot_used")]
            CreditsCannotUsed,
            [EnumMember(Value = "requires_action")]
            RequiresAction,
            [EnumMember(Value = "waiting_list_conflicts")]
            WaitingListConflicts,
            [EnumMember(Value = "booking_per_day_limit_exceeded")]
            BookingPerDayLimitExceeded,
            [EnumMember(Value = "booking_per_day_limit_exceeded_for_service_category")]
            BookingPerDayLimitExceededForServiceCategory,
            [EnumMember(Value = "trainer_unavailable")]
            TrainerUnavailable,
        }
    }

    /// <summary>
    /// Inherits on and type from Index and replaces only the options shape.
    /// </summary>
    public class StripeErrorIndex : Index
    {
        /// <summary>
        /// The new keyword hides the base Options. Code holding a StripeErrorIndex sees this typed
        /// OptionsHash, while the same object viewed as an Index exposes the base property, which
        /// is a separate slot.
        /// </summary>
        [DataMember(Name = "options")]
        public new OptionsHash Options { get; set; }

        /// <summary>
        /// An opt-in DataContract, so only these three keys are read from options.
        /// </summary>
        [DataContract]
        public class OptionsHash
        {
            [DataMember(Name = "client_secret")]
            public string ClientSecret { get; set; }

            [DataMember(Name = "stripe_url")]
            public string StripeUrl { get; set; }

            [DataMember(Name = "payment_intent_token")]
            public string PaymentIntentToken { get; set; }
        }
    }
}
