using System.Runtime.Serialization;

namespace App.Platform.Api.Fields
{
	/// <summary>
	/// A file field: on the server (<see cref="Url"/>) or picked on the device to upload (<see cref="Path"/>).
	/// A request holding one with a <see cref="Path"/> is sent as multipart form data.
	/// </summary>
	[DataContract]
	public class Attachment
	{
		[DataMember(Name = "url", EmitDefaultValue = false)]
		public string Url { get; set; }

		/// <summary>The local file to upload.</summary>
		[DataMember(Name = "path", EmitDefaultValue = false)]
		public string Path { get; set; }

		/// <summary>The file's media type; a wildcard such as "image/*" is narrowed from the file's extension.</summary>
		[DataMember(Name = "content_type", EmitDefaultValue = false)]
		public string ContentType { get; set; }
	}
}
