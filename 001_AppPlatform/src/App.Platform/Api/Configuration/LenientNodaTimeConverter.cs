/*
 * Reads and writes NodaTime Instant and LocalDate values, nullable or not, as ISO text. Reading
 * first turns the token into text, then tries strict NodaTime patterns before looser fallbacks. A
 * null or blank value becomes null for the nullable types, or the type's default otherwise.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;

namespace App.Platform.Api.Configuration
{
	/// <summary>
	/// <see cref="Instant"/> and <see cref="LocalDate"/> as ISO text. Reads an instant with a UTC offset
	/// as well as with "Z", and a date that carries a time of day.
	/// </summary>
	public class LenientNodaTimeConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			var type = Nullable.GetUnderlyingType(objectType) ?? objectType;

			return type == typeof(Instant) || type == typeof(LocalDate);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// This flag decides what null or blank text returns: null for Instant? and LocalDate?,
			// and default(Instant) or default(LocalDate) otherwise.
			var nullable = Nullable.GetUnderlyingType(objectType) != null;
			var type = Nullable.GetUnderlyingType(objectType) ?? objectType;

			if (reader.TokenType == JsonToken.Null)
			{
				return nullable ? null : Activator.CreateInstance(type);
			}

			// When the reader has already parsed a date, it is turned back into round-trip ISO
			// text so that the same parsers handle every case.
			var text = reader.TokenType == JsonToken.Date
				? ((reader.Value is DateTimeOffset offset) ? offset.ToString("o") : ((DateTime)reader.Value).ToString("o"))
				: Convert.ToString(reader.Value, CultureInfo.InvariantCulture);

			if (string.IsNullOrWhiteSpace(text))
			{
				return nullable ? null : Activator.CreateInstance(type);
			}

			if (type == typeof(Instant))
			{
				return ParseInstant(text);
			}

			return ParseLocalDate(text);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			switch (value)
			{
				case Instant instant:
					writer.WriteValue(InstantPattern.ExtendedIso.Format(instant));
					break;
				case LocalDate date:
					writer.WriteValue(LocalDatePattern.Iso.Format(date));
					break;
				default:
					writer.WriteNull();
					break;
			}
		}

		private static Instant ParseInstant(string text)
		{
			var instant = InstantPattern.ExtendedIso.Parse(text);

			if (instant.Success)
			{
				return instant.Value;
			}

			// The second try accepts an offset: 10:00 with +02:00 becomes the instant 08:00 UTC.
			var offset = OffsetDateTimePattern.ExtendedIso.Parse(text);

			if (offset.Success)
			{
				return offset.Value.ToInstant();
			}

			// The last resort is the framework's general parser, which takes text without an
			// offset as UTC.
			if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var parsed))
			{
				return Instant.FromDateTimeOffset(parsed);
			}

			throw new JsonSerializationException($"'{text}' is not a point in time.");
		}

		private static LocalDate ParseLocalDate(string text)
		{
			var date = LocalDatePattern.Iso.Parse(text);

			if (date.Success)
			{
				return date.Value;
			}

			// ISO dates are 10 characters long, so longer text, such as a date followed by a time
			// of day, is cut to its first 10 characters and parsed again.
			if (text.Length > 10)
			{
				date = LocalDatePattern.Iso.Parse(text.Substring(0, 10));

				if (date.Success)
				{
					return date.Value;
				}
			}

			throw new JsonSerializationException($"'{text}' is not a date.");
		}
	}
}
