/*
 * Body for creating a benchmark, wrapped in a "benchmark" object holding the user, date, notes,
 * scoring fields and a list of benchmark values. Every member is optional when read and written
 * even at its default.
 */
using NodaTime;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Benchmarks.Create
{
	[DataContract]
	public class Request : RequestMessage
	{
		[DataMember(
			Name = "benchmark",
			IsRequired = false,
			EmitDefaultValue = true)]
		public BenchmarkHash Benchmark { get; set; }

		[DataContract]
		public class BenchmarkHash
		{
			[DataMember(
				Name = "user_id",
				IsRequired = false,
				EmitDefaultValue = true)]
			public long UserId { get; set; }

			[DataMember(
				Name = "date",
				IsRequired = false,
				EmitDefaultValue = true)]
			public LocalDate Date { get; set; }

			[DataMember(
				Name = "notes",
				IsRequired = false,
				EmitDefaultValue = true)]
			public string Notes { get; set; }

			/// <summary>
			/// Scored and Score are separate members and both always go out, so an unscored
			/// benchmark still sends a score of 0 unless one is set.
			/// </summary>
			[DataMember(
				Name = "scored",
				IsRequired = false,
				EmitDefaultValue = true)]
			public bool Scored { get; set; }

			[DataMember(
				Name = "score",
				IsRequired = false,
				EmitDefaultValue = true)]
			public long Score { get; set; }

			/// <summary>
			/// SetId is a plain long, so an unset value is sent as 0 rather than left out.
			/// </summary>
			[DataMember(
				Name = "set_id",
				IsRequired = false,
				EmitDefaultValue = true)]
			public long SetId { get; set; }

			/// <summary>
			/// The values list has the same type, Serialize.BenchmarkValue.Index, as in the update
			/// body.
			/// </summary>
			[DataMember(
				Name = "benchmark_values",
				IsRequired = false,
				EmitDefaultValue = true)]
			public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.BenchmarkValue.Index> BenchmarkValues { get; set; }
		}
	}
}
