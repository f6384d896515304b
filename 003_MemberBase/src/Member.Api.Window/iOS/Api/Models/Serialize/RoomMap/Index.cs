/*
 * Models a room map: title and layout data, Row entries, a colour set and RoomMapSpot.Index spots.
 * Only description and disabled are dropped when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Serialize.RoomMap {
	[DataContract]
	public class Index {
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		[DataMember(Name = "alt_id")]
		public String AltId { get; set; }

		[DataMember(Name = "title")]
		public String Title { get; set; }

		[DataMember(Name = "description", IsRequired = false, EmitDefaultValue = false)]
		public String Description { get; set; }

		[DataMember(Name = "layout")]
		public String Layout { get; set; }

		/// <summary>
		/// Nullable, but without EmitDefaultValue = false, so a null is not skipped on write.
		/// </summary>
		[DataMember(Name = "arc_height")]
		public Int64? ArcHeight { get; set; }

		[DataMember(Name = "rows")]
		public List<Row> Rows { get; set; }

		[DataContract]
		public class ColoursHash {
			/// <summary>
			/// Each colour is a plain string, passed through without being parsed here.
			/// </summary>
			[DataMember(Name = "unavailable_border")]
			public String UnavailableBorder { get; set; }

			[DataMember(Name = "unavailable_fill")]
			public String UnavailableFill { get; set; }

			[DataMember(Name = "unavailable_text")]
			public String UnavailableText { get; set; }

			[DataMember(Name = "available_border")]
			public String AvailableBorder { get; set; }

			[DataMember(Name = "available_fill")]
			public String AvailableFill { get; set; }

			[DataMember(Name = "available_text")]
			public String AvailableText { get; set; }

			[DataMember(Name = "selected_border")]
			public String SelectedBorder { get; set; }

			/// <summary>
			/// The wire key is selected_fill while the property is SelectFill. Serialization
			/// matches by the DataMember name, so renaming the property does not change the JSON
			/// key. The same holds for SelectText below.
			/// </summary>
			[DataMember(Name = "selected_fill")]
			public String SelectFill { get; set; }

			[DataMember(Name = "selected_text")]
			public String SelectText { get; set; }

		}

		[DataMember(Name = "colours")]
		public ColoursHash Colours { get; set; }

		/// <summary>
		/// Nullable and dropped when null, unlike the plain Boolean disabled on Region and
		/// RoomMapSpot.
		/// </summary>
		[DataMember(Name = "disabled", IsRequired = false, EmitDefaultValue = false)]
		public Boolean? Disabled { get; set; }

		[DataMember(Name = "spots")]
		public List<RoomMapSpot.Index> Spots { get; set; }

	}
}
