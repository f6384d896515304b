/*
 * Turns currency codes into display symbols and formats minor-unit prices with the localized price
 * pattern.
 */
using System.Collections.Generic;
using App.Platform;

namespace App.Platform.Utils
{
	public static class MoneyHelper
	{
		/// <summary>
		/// Codes are upper case, and lookup is case-sensitive, so "gbp" finds no entry.
		/// </summary>
		private static readonly Dictionary<string, string> currencySymbols = new Dictionary<string, string> {{"GBP","£"},{"NZD","$"},{"EUR","€"},{"AUD","$"},{"USD","$"},{"UYU","$"},{"SRD","$"},{"BRL","R$"},{"JPY","¥"},{"SZL","L"},{"MOP","P"},{"BMD","$"},{"MDL","L"},{"XPF","Fr"},{"MRO","UM"},{"ETB","Br"},{"JOD","JOD"},{"IDR","Rp"},{"YER","YER"},{"PEN","S/."},{"BAM","KM"},{"AWG","ƒ"},{"VEF","Bs F"},{"SLL","Le"},{"AOA","Kz"},{"TRY","TL"},{"KYD","$"},{"TND","TND"},{"TJS","ЅМ"},{"LKR","Rs"},{"SCR","₨"},{"ISK","kr"},{"MXN","$"},{"LTL","Lt"},{"HUF","Ft"},{"SGD","$"},{"DJF","Fr"},{"BSD","$"},{"GNF","Fr"},{"VUV","Vt"},{"SDG","£"},{"DOP","$"},{"GEL","ლ"},{"FJD","$"},{"PHP","₱"},{"MUR","₨"},{"MMK","K"},{"KRW","₩"},{"LRD","$"},{"BBD","$"},{"ZMK","ZK"},{"VND","₫"},{"UAH","₴"},{"TMT","m"},{"BGN","лв"},{"KGS","лв"},{"ZAR","R"},{"IQD","IQD"},{"TTD","$"},{"HRK","kn"},{"RWF","Fr"},{"BHD","BHD"},{"UZS","лв"},{"TWD","$"},{"PKR","₨"},{"MKD","den."},{"CRC","₡"},{"BDT","৳"},{"AZN","₼"},{"CZK","Kč"},{"AFN","AFN"},{"NAD","$"},{"SOS","Sh"},{"QAR","QAR"},{"PAB","B/."},{"CUC","$"},{"SBD","$"},{"BND","$"},{"JMD","$"},{"CAD","$"},{"SVC","₡"},{"ALL","L"},{"GHS","₵"},{"KWD","KWD"},{"SAR","SAR"},{"RUB","р."},{"XCD","$"},{"NIO","C$"},{"LAK","₭"},{"NOK","kr"},{"OMR","OMR"},{"AMD","դր."},{"CDF","Fr"},{"KPW","₩"},{"CNY","¥"},{"KES","Sh"},{"PLN","zł"},{"MVR","MVR"},{"KHR","៛"},{"INR","₹"},{"GTQ","Q"},{"CLP","$"},{"HKD","$"},{"BZD","$"},{"MYR","RM"},{"SEK","kr"},{"COP","$"},{"DKK","kr"},{"BYR","Br"},{"LYD","LYD"},{"RON","L"},{"DZD","DZD"},{"BIF","Fr"},{"ARS","$"},{"GIP","£"},{"BOB","Bs."},{"AED","AED"},{"STD","Db"},{"PGK","K"},{"MWK","MK"},{"CUP","$"},{"NGN","₦"},{"XOF","Fr"},{"ERN","Nfk"},{"ZWL","$"},{"TZS","Sh"},{"CVE","Esc"},{"BTN","Nu."},{"UGX","Sh"},{"SYP","£"},{"XAF","Fr"},{"GMD","D"},{"MNT","₮"},{"MAD","MAD"},{"LSL","L"},{"TOP","T$"},{"RSD","din."},{"HTG","G"},{"MGA","Ar"},{"SHP","£"},{"MZN","MTn"},{"LVL","Ls"},{"FKP","£"},{"BWP","P"},{"HNL","L"},{"PYG","₲"},{"ILS","₪"},{"EGP","£"},{"CHF","Fr"},{"ANG","ƒ"},{"KZT","₸"},{"LBP","LBP"},{"WST","T"},{"GYD","$"},{"THB","฿"},{"KMF","Fr"},{"IRR","IRR"},{"NPR","₨"}};

		public static string GetCurrencySymbol(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return string.Empty;
			}

			// An unknown code is shown as the code itself. Example: "XYZ" stays "XYZ".
			if (!currencySymbols.ContainsKey(code))
			{
				return code;
			}

			return currencySymbols [code];
		}

		/// <summary>
		/// The price is in hundredths of the currency unit. Example: 1999 with "GBP" fills the
		/// pattern with "£" and "19.99". Formatting uses the current culture's decimal separator.
		/// </summary>
		public static string GetPrettyPrice(long price, string code)
		{
			// Without a code the result is empty, whatever the price.
			if (string.IsNullOrEmpty(code))
			{
				return string.Empty;
			}

			return string.Format(Ioc.Resolver.Resolve<ILocalization>().PriceCurrencyValuePattern, GetCurrencySymbol(code), (price / 100d).ToString("0.00"));
		}
	}
}
