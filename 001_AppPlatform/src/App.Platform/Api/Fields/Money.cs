using System.Runtime.Serialization;

namespace App.Platform.Api.Fields
{
	/// <summary>An amount of money in minor units (cents) of a currency.</summary>
	[DataContract]
	public class Money
	{
		[DataMember(Name = "amount")]
		public long Amount { get; set; }

		/// <summary>ISO 4217 code, e.g. "EUR".</summary>
		[DataMember(Name = "currency_code", EmitDefaultValue = false)]
		public string CurrencyCode { get; set; }

		/// <summary>The amount as shown to the member, with its currency symbol.</summary>
		[IgnoreDataMember]
		public string PrettyPrice => App.Platform.Utils.MoneyHelper.GetPrettyPrice(Amount, CurrencyCode);
	}
}
