// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.BenchmarkValue
{
	/// <summary>
	/// One benchmark value, linked to a norm by NormId. Every field except Id is nullable and is
	/// dropped from the JSON when null.
	/// </summary>
	[DataContract]
	public class Index
	{
		[DataMember(Name = "id")]
		public long Id { get; set; }

		[DataMember(Name = "norm_id", EmitDefaultValue = false)]
		public long? NormId { get; set; }

		[DataMember(Name = "score", EmitDefaultValue = false)]
		public long? Score { get; set; }

		[DataMember(Name = "scored", EmitDefaultValue = false)]
		public bool? Scored { get; set; }

		[DataMember(Name = "value", EmitDefaultValue = false)]
		public long? Value { get; set; }

		[DataMember(Name = "options", EmitDefaultValue = false)]
		public OptionsHash Options { get; set; }

		/// <summary>
		/// Wraps the choices list so it serializes as an options object with a choices array. A
		/// null list is omitted.
		/// </summary>
		[DataContract]
		public class OptionsHash
		{
			[DataMember(Name = "choices", EmitDefaultValue = false)]
			public List<string> Choices { get; set; }
		}
	}
}
