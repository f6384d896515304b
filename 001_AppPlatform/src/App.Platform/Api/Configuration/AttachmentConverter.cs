/*
 * Reads an Attachment field from the server as null, as a bare URL string or as an object with
 * url, path and content type. It writes the attachment back as an object holding only its non-null
 * fields. The request encoder places its own upload converter ahead of this one, so outgoing
 * requests write attachments through that converter instead.
 */
using System;
using App.Platform.Api.Fields;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Platform.Api.Configuration
{
	/// <summary>
	/// Reads a file field whether the server sends it as its URL or as an object with a "url";
	/// writes the fields of <see cref="Attachment"/>.
	/// </summary>
	public class AttachmentConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(Attachment).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var token = JToken.Load(reader);

			switch (token.Type)
			{
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.String:
					var url = token.Value<string>();
					// An empty string counts as no file, so "" reads as null rather than as an
					// attachment with an empty URL.
					return string.IsNullOrEmpty(url) ? null : new Attachment { Url = url };
				case JTokenType.Object:
					// Either spelling of the media type key is accepted: the underscore form is
					// tried first, and it is the only form written back.
					return new Attachment
					{
						Url = (string)token["url"],
						Path = (string)token["path"],
						ContentType = (string)(token["content_type"] ?? token["content-type"]),
					};
				default:
					// Numbers, booleans, arrays and other tokens are not a file, so they fail the
					// whole read.
					throw new JsonSerializationException($"A file field cannot be read from {token.Type}.");
			}
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var attachment = (Attachment)value;
			var json = new JObject();

			if (attachment.Url != null)
			{
				json["url"] = attachment.Url;
			}

			if (attachment.Path != null)
			{
				json["path"] = attachment.Path;
			}

			if (attachment.ContentType != null)
			{
				json["content_type"] = attachment.ContentType;
			}

			json.WriteTo(writer);
		}
	}
}
