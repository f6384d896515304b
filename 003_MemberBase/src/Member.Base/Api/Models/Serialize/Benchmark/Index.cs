// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Member.Base.Api.Models.Serialize.BenchmarkValue;
using Member.Base.Api.Models.Serialize.NormSet;
using NodaTime;

namespace Member.Base.Api.Models.Serialize.Benchmark
{
	/// <summary>
	/// Benchmark as received from the API, with its values and its norm set nested inside.
	/// </summary>
	[DataContract]
	public class Index
	{
		[DataMember(Name = "id")]
		public long Id { get; set; }

		[DataMember(Name = "notes", EmitDefaultValue = false)]
		public string Notes { get; set; }

		/// <summary>
		/// Score and Scored are nullable and omitted when null, so a payload may lack both.
		/// </summary>
		[DataMember(Name = "score", EmitDefaultValue = false)]
		public long? Score { get; set; }

		[DataMember(Name = "scored", EmitDefaultValue = false)]
		public bool? Scored { get; set; }

		/// <summary>
		/// NodaTime LocalDate: a calendar date with no time of day and no zone.
		/// </summary>
		[DataMember(Name = "date", EmitDefaultValue = false)]
		public LocalDate? Date { get; set; }

		[DataMember(Name = "disabled", EmitDefaultValue = false)]
		public bool? Disabled { get; set; }

		/// <summary>
		/// This member has no omit rule, so a null list or null norm set is written as an explicit
		/// null.
		/// </summary>
		[DataMember(Name = "benchmark_values")]
		public List<Member.Base.Api.Models.Serialize.BenchmarkValue.Index> BenchmarkValues { get; set; }

		[DataMember(Name = "norm_set")]
		public Member.Base.Api.Models.Serialize.NormSet.Index NormSet { get; set; }
	}
}
