/*
 * A Json.NET converter base that reads a string token and turns it into TType with a Xamarin.Forms
 * TypeConverter's ConvertFromInvariantString; writing is not supported.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace App.Platform.Forms.FSS.Stylesheets.JsonConverters
{
	public class BaseConverter<TType, TConverter> : JsonConverter where TConverter : TypeConverter, new()
	{
		protected TConverter converter = new TConverter();

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var value = (string)(reader.Value);

			return converter.ConvertFromInvariantString(value);
		}

		public override bool CanConvert(Type objectType)
		{
			// Unwraps Nullable, so a TType? property is accepted too.
			objectType = Nullable.GetUnderlyingType(objectType) ?? objectType;
			return objectType == typeof(TType);
		}
	}
}
