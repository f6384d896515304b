/*
 * Page of benchmarks plus a separate Count. Nothing here ties Count to the length of the
 * Benchmarks list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Benchmark;

namespace Member.Base.Api.Models.Benchmarks.Index
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "benchmarks",
			IsRequired = false,
			EmitDefaultValue = true)]
		public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.Benchmark.Index> Benchmarks { get; set; }

		/// <summary>
		/// Count is a plain long written even at 0.
		/// </summary>
		[DataMember(
			Name = "count",
			IsRequired = false,
			EmitDefaultValue = true)]
		public long Count { get; set; }
	}
}
