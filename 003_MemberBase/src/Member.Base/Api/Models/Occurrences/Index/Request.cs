using System.Runtime.Serialization;
using NodaTime;

namespace Member.Base.Api.Models.Occurrences.Index
{
	/// <summary>
	/// Occurrences.Index request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// Filtering multiple parameters w/ custom accessors
		/// </summary>
		/// <returns></returns>
		[DataContract]
		public class UnifiedFiltersHash
		{
			/// <summary>&lt;value&gt;Start of the time range&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "since")]
			public Instant Since { get; set; }

			/// <summary>&lt;value&gt;End of the time range&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "till")]
			public Instant Till { get; set; }

			/// <summary>&lt;value&gt;ID of an assigned client&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "client_id", EmitDefaultValue = false)]
			public long? ClientId { get; set; }

			/// <summary>&lt;value&gt;ID of the location&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "location_id", EmitDefaultValue = false)]
			public long[] LocationId { get; set; }

			/// <summary>&lt;value&gt;ID of the service&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "service_id", EmitDefaultValue = false)]
			public long? ServiceId { get; set; }

			/// <summary>&lt;value&gt;ID of the service category&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "service_category_id", EmitDefaultValue = false)]
			public long? ServiceCategoryId { get; set; }

			/// <summary>&lt;value&gt;ID of the activity category&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "activity_category_id", EmitDefaultValue = false)]
			public long? ActivityCategoryId { get; set; }

			/// <summary>&lt;value&gt;Show only starred activities&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "starred", EmitDefaultValue = false)]
			public bool? Starred { get; set; }

			/// <summary>&lt;value&gt;Show only those that are visible on schedule.&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "visible_on_schedule", EmitDefaultValue = false)]
			public bool? VisibleOnSchedule { get; set; }

			/// <summary>&lt;value&gt;Show only individual&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "individual", EmitDefaultValue = false)]
			public bool? Individual { get; set; }

			/// <summary>&lt;value&gt;ID of the trainer&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "trainer_id", EmitDefaultValue = false)]
			public long? TrainerId { get; set; }
		}

		/// <summary>
		/// . Normally you will want to specify either only limit or only start and count
		/// </summary>
		/// <returns></returns>
		[DataContract]
		public class LimitHash
		{
			/// <summary>&lt;value&gt;&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "start")]
			public long Start { get; set; }

			/// <summary>&lt;value&gt;&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "count")]
			public long Count { get; set; }
		}

		/// <summary>
		/// Filtering multiple parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "unified_filters", EmitDefaultValue = false)]
		public UnifiedFiltersHash UnifiedFilters { get; set; }

		/// <summary>
		/// . Normally you will want to specify either only limit or only start and count
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "limit", EmitDefaultValue = false)]
		public LimitHash Limit { get; set; }

		/// <summary>
		/// Filtering multiple parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "client_id", EmitDefaultValue = false)]
		public long? ClientId { get; set; }
	}
}
