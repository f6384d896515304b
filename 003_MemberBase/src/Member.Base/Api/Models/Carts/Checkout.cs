using System.Runtime.Serialization;
using System.Collections.Generic;
// ReSharper disable InconsistentNaming

namespace Member.Base.Api.Models
{
    /// <summary>
    /// Flow and OrderId are always written, even at their defaults. RedirectUrl is left out when
    /// null.
    /// </summary>
    [DataContract]
	public class PaymentIntent
	{
		/// <summary>
		/// The EnumMember strings are the wire values. Renaming a member keeps payloads compatible,
		/// but changing a Value string breaks parsing.
		/// </summary>
		[DataContract]
		public enum FlowEnum
		{
			[EnumMember(Value="redirect")]
			Redirect = 0,

			[EnumMember(Value="api")]
			Api = 1,

            /// <summary>
            /// Names, strings and numbers match PaymentLayout.FlowEnum. The two are separate types,
            /// so a new flow has to be added to each.
            /// </summary>
            [EnumMember(Value = "stripe")]
            Stripe = 2,

            [EnumMember(Value = "gocardless")]
            Gocardless = 3
		}

		/// <summary>
        /// Gets or Sets RedirectUrl
        /// </summary>
        [DataMember(Name="redirect_url", EmitDefaultValue=false)]
        public string RedirectUrl { get; set; }
        /// <summary>
        /// Gets or Sets Flow
        /// </summary>
        [DataMember(Name="flow")]
        public FlowEnum Flow { get; set; }
        /// <summary>
        /// Gets or Sets OrderId
        /// </summary>
        [DataMember(Name="order_id")]
        public long OrderId { get; set; }
        /// <summary>
        /// Gets or Sets PaymentLayouts
        /// </summary>
        [DataMember(Name="payment_layouts")]
        public List<PaymentLayout> PaymentLayouts { get; set; }
	}

    /// <summary>
    /// Valid is always written, so an unset layout reads as false rather than missing. Tos is
    /// omitted when null.
    /// </summary>
    [DataContract]
    public class PaymentLayout
    {
        /// <summary>
        /// This is a distinct type from PaymentIntent.FlowEnum. Moving a value between them needs a
        /// cast or a mapping by name.
        /// </summary>
        [DataContract]
        public enum FlowEnum
        {
            [EnumMember(Value="redirect")]
            Redirect = 0,

            [EnumMember(Value="api")]
            Api = 1,

            [EnumMember(Value = "stripe")]
            Stripe = 2,

            [EnumMember(Value = "gocardless")]
            Gocardless = 3
        }

        /// <summary>
        /// Gets or Sets RedirectUrl
        /// </summary>
        [DataMember(Name="redirect_url", EmitDefaultValue=false)]
        public string RedirectUrl { get; set; }
        /// <summary>
        /// Gets or Sets Flow
        /// </summary>
        [DataMember(Name="flow")]
        public FlowEnum Flow { get; set; }
        /// <summary>
        /// Gets or Sets Valid
        /// </summary>
        [DataMember(Name="valid")]
        public bool Valid { get; set; }
        /// <summary>
        /// Gets or Sets Tos
        /// </summary>
        [DataMember(Name="tos", EmitDefaultValue=false)]
        public string Tos { get; set; }
    }
}
