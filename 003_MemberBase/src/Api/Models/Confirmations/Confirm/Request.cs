/*
 * Body that confirms one item of a given type, with an optional id.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Confirmations.Confirm
{
	[DataContract]
	public class Request : RequestMessage
	{
		[DataMember(
			Name = "confirmation",
			IsRequired = false,
			EmitDefaultValue = true)]
		public ConfirmationHash Confirmation { get; set; }

		[DataContract]
		public class ConfirmationHash
		{
			/// <summary>
			/// Type is non-nullable and always written, so an unset Type sends "club", the string
			/// for value 0.
			/// </summary>
			[DataMember(
				Name = "type",
				IsRequired = false,
				EmitDefaultValue = true)]
			public TypeEnum Type { get; set; }

			/// <summary>
			/// Each value maps to the snake_case string given by its EnumMember attribute; only
			/// those strings are sent, never the numbers 0 to 5.
			/// </summary>
			[DataContract]
			public enum TypeEnum
			{
				[global::System.Runtime.Serialization.EnumMember(Value = @"club")]
				Club = 0,
				[global::System.Runtime.Serialization.EnumMember(Value = @"promo")]
				Promo = 1,
				[global::System.Runtime.Serialization.EnumMember(Value = @"temporary_password")]
				TemporaryPassword = 2,
				[global::System.Runtime.Serialization.EnumMember(Value = @"details")]
				Details = 3,
				[global::System.Runtime.Serialization.EnumMember(Value = @"use_of_cookies")]
				UseOfCookies = 4,
				[global::System.Runtime.Serialization.EnumMember(Value = @"terms_and_conditions")]
				TermsAndConditions = 5,
			}

			/// <summary>
			/// Id is nullable and left out when null, so a confirmation can be sent by type alone.
			/// </summary>
			[DataMember(
				Name = "id",
				IsRequired = false,
				EmitDefaultValue = false)]
			public long? Id { get; set; }
		}
	}
}
