/*
 * Body that pauses a client service package's installments from a start date for a duration.
 */
using NodaTime;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ClientServicePackages.PauseInstallments
{
	[DataContract]
	public class Request : RequestMessage
	{
		[DataMember(
			Name = "pause",
			IsRequired = false,
			EmitDefaultValue = true)]
		public PauseHash Pause { get; set; }

		[DataContract]
		public class PauseHash
		{
			/// <summary>
			/// Since is a non-nullable LocalDate and Duration a plain long, and both are always
			/// written, so unset values go out as their defaults, with Duration as 0.
			/// </summary>
			[DataMember(
				Name = "since",
				IsRequired = false,
				EmitDefaultValue = true)]
			public LocalDate Since { get; set; }

			[DataMember(
				Name = "duration",
				IsRequired = false,
				EmitDefaultValue = true)]
			public long Duration { get; set; }
		}
	}
}
