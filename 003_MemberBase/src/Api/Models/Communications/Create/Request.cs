/*
 * Body for creating a communication with a subject, body, optional delivery date and recipient
 * user ids.
 */
using NodaTime;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Communications.Create
{
	[DataContract]
	public class Request : RequestMessage
	{
		[DataMember(
			Name = "communication",
			IsRequired = false,
			EmitDefaultValue = true)]
		public CommunicationHash Communication { get; set; }

		[DataContract]
		public class CommunicationHash
		{
			[DataMember(
				Name = "subject",
				IsRequired = false,
				EmitDefaultValue = true)]
			public string Subject { get; set; }

			[DataMember(
				Name = "body",
				IsRequired = false,
				EmitDefaultValue = true)]
			public string Body { get; set; }

			/// <summary>
			/// DeliverAt is the only member left out when null; Subject, Body and UserIds go out
			/// even when null.
			/// </summary>
			[DataMember(
				Name = "deliver_at",
				IsRequired = false,
				EmitDefaultValue = false)]
			public LocalDate? DeliverAt { get; set; }

			/// <summary>
			/// Recipients are a list of numeric user ids, written as null when the list is unset.
			/// </summary>
			[DataMember(
				Name = "user_ids",
				IsRequired = false,
				EmitDefaultValue = true)]
			public System.Collections.Generic.List<long> UserIds { get; set; }
		}
	}
}
