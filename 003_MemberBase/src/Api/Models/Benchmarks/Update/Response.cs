/*
 * Reply to a benchmark update. Its only content is an errors list nested under "benchmark",
 * written even when null.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Error;

namespace Member.Base.Api.Models.Benchmarks.Update
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "benchmark",
			IsRequired = false,
			EmitDefaultValue = true)]
		public BenchmarkHash Benchmark { get; set; }

		/// <summary>
		/// Wrapper that places the errors one level down, as benchmark.errors.
		/// </summary>
		[DataContract]
		public class BenchmarkHash
		{
			[DataMember(
				Name = "errors",
				IsRequired = false,
				EmitDefaultValue = true)]
			public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.Error.Index> Errors { get; set; }
		}
	}
}
