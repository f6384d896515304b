using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace App.Platform.Api.Configuration
{
	/// <summary>
	/// Enums as their <c>[EnumMember]</c> text; a value the app does not know reads as the enum's
	/// default (or null) instead of failing the whole answer.
	/// </summary>
	public class LenientEnumConverter : StringEnumConverter
	{
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			try
			{
				return base.ReadJson(reader, objectType, existingValue, serializer);
			}
			catch (JsonSerializationException)
			{
				var underlying = Nullable.GetUnderlyingType(objectType);

				return underlying != null ? null : Activator.CreateInstance(objectType);
			}
		}
	}
}
