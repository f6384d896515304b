/*
 * Encodes one request model for the wire in two stages. Serialize builds a JSON tree using the API
 * settings plus an upload converter placed first; that converter swaps each attachment with a
 * local path for a unique marker string and records the attachment. ToQueryString, ToJsonContent
 * or ToMultipartContent then render the tree. Flatten walks the tree into fields with bracketed
 * names and maps markers back to their attachments, which become file parts. The upload table
 * lives in the instance, so one encoder serves one request, and Serialize must run before
 * HasUploads or any rendering.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using App.Platform.Api.Fields;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Platform.Api.Network
{
	/// <summary>
	/// Turns one request model into what goes on the wire: a query string, a JSON body, or multipart
	/// form data when it holds files to upload. Nested fields become form names the Rails way:
	/// <c>user[email]</c>, <c>roles[]</c>.
	/// </summary>
	internal sealed class RequestEncoder
	{
		/// <summary>
		/// Extension lookup ignores case, so .JPG matches .jpg. It is used only when the attachment
		/// gives no usable media type.
		/// </summary>
		private static readonly Dictionary<string, string> MediaTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ ".jpg", "image/jpeg" },
			{ ".jpeg", "image/jpeg" },
			{ ".png", "image/png" },
			{ ".gif", "image/gif" },
			{ ".webp", "image/webp" },
			{ ".heic", "image/heic" },
			{ ".mp4", "video/mp4" },
			{ ".m4v", "video/x-m4v" },
			{ ".mov", "video/quicktime" },
			{ ".pdf", "application/pdf" },
		};

		private readonly JsonSerializer serializer;
		private readonly Dictionary<string, Attachment> uploads = new Dictionary<string, Attachment>();
		/// <summary>
		/// Each encoder builds its marker from a fresh GUID and a leading NUL character, so an
		/// ordinary string field is very unlikely to equal a registered key by chance.
		/// </summary>
		private readonly string marker = "\u0000upload:" + Guid.NewGuid().ToString("N") + ":";

		public RequestEncoder(JsonSerializerSettings settings)
		{
			serializer = JsonSerializer.Create(settings);
			// Inserted at index 0 so it is consulted before AttachmentConverter from the shared
			// settings, which would otherwise write the attachment as a plain object.
			serializer.Converters.Insert(0, new UploadConverter(this));
		}

		public bool HasUploads => uploads.Count > 0;

		public JToken Serialize(object request)
		{
			// A null request yields a null tree, which Flatten, and so the query and multipart
			// renderers, treat as no fields.
			return request == null ? null : JToken.FromObject(request, serializer);
		}

		public string ToQueryString(JToken fields)
		{
			// Upload fields are dropped, since a file cannot travel in a query string; e.g.
			// {"page":2,"tags":["a b"]} gives page=2&tags%5B%5D=a%20b.
			return string.Join("&", Flatten(fields)
				.Where(field => field.Upload == null)
				.Select(field => Uri.EscapeDataString(field.Name) + "=" + Uri.EscapeDataString(field.Value)));
		}

		public HttpContent ToJsonContent(JToken fields)
		{
			return new StringContent(fields.ToString(Formatting.None), Encoding.UTF8, "application/json");
		}

		public HttpContent ToMultipartContent(JToken fields)
		{
			var content = new MultipartFormDataContent();

			foreach (var field in Flatten(fields))
			{
				HttpContent part;

				if (field.Upload == null)
				{
					// Plain values become text parts named by their bracketed field name, e.g.
					// user[email].
					part = new StringContent(field.Value, Encoding.UTF8);
					part.Headers.ContentDisposition = FormData(field.Name, null);
				}
				else
				{
					// The file is opened while the request is being built, so a missing or
					// unreadable path throws here. The stream belongs to the returned content and
					// is disposed with it.
					part = new StreamContent(File.OpenRead(field.Upload.Path));
					part.Headers.ContentType = new MediaTypeHeaderValue(MediaTypeOf(field.Upload));
					part.Headers.ContentDisposition = FormData(field.Name, System.IO.Path.GetFileName(field.Upload.Path));
				}

				content.Add(part);
			}

			return content;
		}

		private static ContentDispositionHeaderValue FormData(string name, string fileName)
		{
			return new ContentDispositionHeaderValue("form-data")
			{
				Name = Quote(name),
				FileName = fileName == null ? null : Quote(fileName),
			};
		}

		private static string Quote(string value)
		{
			// Backslashes are escaped before quotes, so the backslashes added for quotes are not
			// doubled.
			return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		private List<Field> Flatten(JToken fields)
		{
			var result = new List<Field>();

			if (fields != null)
			{
				Flatten(fields, null, result);
			}

			return result;
		}

		private void Flatten(JToken token, string name, List<Field> result)
		{
			switch (token)
			{
				case JObject json:
					foreach (var property in json.Properties())
					{
						// Object members nest: a property email under user becomes user[email],
						// and at the top level the bare property name is used.
						Flatten(property.Value, name == null ? property.Name : name + "[" + property.Name + "]", result);
					}
					break;
				case JArray array:
					foreach (var item in array)
					{
						// Array items repeat the parent name with [] appended, e.g. roles[]. Items
						// of a nested array get roles[][], objects in an array get roles[][id],
						// and a top-level array gives the bare name [].
						Flatten(item, (name ?? string.Empty) + "[]", result);
					}
					break;
				// A value with no name, i.e. a request that serialized to a single scalar,
				// produces no field.
				case JValue value when name != null:
					// A string equal to a registered marker stands for that file, so its field
					// carries no text value.
					if (value.Type == JTokenType.String && uploads.TryGetValue((string)value, out var upload))
					{
						result.Add(new Field(name, null, upload));
					}
					else
					{
						result.Add(new Field(name, Text(value), null));
					}
					break;
			}
		}

		private static string Text(JValue value)
		{
			switch (value.Type)
			{
				case JTokenType.Null:
				case JTokenType.Undefined:
					// Null becomes an empty value, so the field name is still sent.
					return string.Empty;
				case JTokenType.Boolean:
					// Booleans are written in lower case, unlike bool.ToString, which gives True
					// and False.
					return (bool)value ? "true" : "false";
				case JTokenType.Date:
					return value.Value is DateTimeOffset offset
						? offset.ToString("o", CultureInfo.InvariantCulture)
						: ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
				default:
					return Convert.ToString(value.Value, CultureInfo.InvariantCulture) ?? string.Empty;
			}
		}

		private static string MediaTypeOf(Attachment attachment)
		{
			if (!string.IsNullOrEmpty(attachment.ContentType) && !attachment.ContentType.Contains("*"))
			{
				return attachment.ContentType;
			}

			return MediaTypes.TryGetValue(System.IO.Path.GetExtension(attachment.Path), out var mediaType)
				? mediaType
				: "application/octet-stream";
		}

		private string Register(Attachment attachment)
		{
			// Keys count up from 0 within this encoder, so every registration gets its own marker,
			// even when the same attachment appears twice.
			var key = marker + uploads.Count;
			uploads[key] = attachment;

			return key;
		}

		private sealed class Field
		{
			public Field(string name, string value, Attachment upload)
			{
				Name = name;
				Value = value;
				Upload = upload;
			}

			public string Name { get; }

			public string Value { get; }

			public Attachment Upload { get; }
		}

		/// <summary>Puts a placeholder where a file to upload goes, and the file aside for the multipart body.</summary>
		private sealed class UploadConverter : JsonConverter
		{
			private readonly RequestEncoder encoder;

			public UploadConverter(RequestEncoder encoder)
			{
				this.encoder = encoder;
			}

			/// <summary>
			/// This converter only writes; reading attachments is left to the other converters.
			/// </summary>
			public override bool CanRead => false;

			public override bool CanConvert(Type objectType)
			{
				return typeof(Attachment).IsAssignableFrom(objectType);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				var attachment = (Attachment)value;

				// A local path wins over a URL, so an attachment with both is uploaded. It is
				// written as a marker string, which Flatten later resolves back to the file.
				if (!string.IsNullOrEmpty(attachment.Path))
				{
					writer.WriteValue(encoder.Register(attachment));
				}
				else if (!string.IsNullOrEmpty(attachment.Url))
				{
					// a file already on the server: named, not uploaded again
					writer.WriteStartObject();
					writer.WritePropertyName("url");
					writer.WriteValue(attachment.Url);
					writer.WriteEndObject();
				}
				else
				{
					// With neither a path nor a URL, the field is sent as null.
					writer.WriteNull();
				}
			}
		}
	}
}
