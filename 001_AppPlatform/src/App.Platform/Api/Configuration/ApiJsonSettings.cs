using System.Globalization;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Serialization.JsonNet;

namespace App.Platform.Api.Configuration
{
	/// <summary>How API models map to the server's JSON.</summary>
	public static class ApiJsonSettings
	{
		/// <summary>
		/// Field names from <c>[DataMember(Name = …)]</c> or <c>[JsonProperty]</c>, null fields left out,
		/// enums as their <c>[EnumMember]</c> values, NodaTime values as ISO text, unknown fields ignored.
		/// </summary>
		public static JsonSerializerSettings Create()
		{
			var settings = new JsonSerializerSettings
			{
				ContractResolver = DataMemberContractResolver.Instance,
				NullValueHandling = NullValueHandling.Ignore,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				Culture = CultureInfo.InvariantCulture,
			};

			settings.Converters.Add(new LenientEnumConverter());
			settings.Converters.Add(new LenientNodaTimeConverter());
			settings.Converters.Add(new AttachmentConverter());
			settings.ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);

			return settings;
		}
	}
}
