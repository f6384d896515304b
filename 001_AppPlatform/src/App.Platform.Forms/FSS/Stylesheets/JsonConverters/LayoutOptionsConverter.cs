/*
 * A Json.NET converter that reads a LayoutOptions value from its name in a stylesheet; writing
 * back is not supported.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace App.Platform.Forms.FSS.Stylesheets.JsonConverters
{
	public class LayoutOptionsConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Names must match exactly, case included; any other string, such as "center" or a
			// name with a trailing space, throws NotSupportedException.
			var value = (string)(reader.Value);

			switch(value)
			{
				case ("Start"): return LayoutOptions.Start;
				case ("FillAndExpand"): return LayoutOptions.FillAndExpand;
				case ("EndAndExpand"): return LayoutOptions.EndAndExpand;
				case ("CenterAndExpand"): return LayoutOptions.CenterAndExpand;
				case ("StartAndExpand"): return LayoutOptions.StartAndExpand;
				case ("Fill"): return LayoutOptions.Fill;
				case ("End"): return LayoutOptions.End;
				case ("Center"): return LayoutOptions.Center;
			}
			throw new NotSupportedException();
		}

		public override bool CanConvert(Type objectType)
		{
			// Unwraps Nullable so that a LayoutOptions? property is handled by this converter too.
			objectType = Nullable.GetUnderlyingType(objectType) ?? objectType;
			return objectType == typeof(LayoutOptions);
		}
	}
}
