/*
 * Models a service package in detail: names and media, Money prices, expiry settings, booking and
 * pause limits, contained services and user visibility. Optional scalars and objects are dropped
 * when null. The two lists set only IsRequired = false, so their keys may be absent on read but
 * are not skipped as defaults on write.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using App.Platform.Api.Fields;

namespace Member.Base.Api.Models.Serialize.ServicePackage {
	[DataContract]
	public class Show {
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		[DataMember(Name = "name")]
		public String Name { get; set; }

		[DataMember(Name = "description", IsRequired = false, EmitDefaultValue = false)]
		public String Description { get; set; }

		[DataMember(Name = "logo_url", IsRequired = false, EmitDefaultValue = false)]
		public String LogoUrl { get; set; }

		[DataMember(Name = "service_package_image_url", IsRequired = false, EmitDefaultValue = false)]
		public String ServicePackageImageUrl { get; set; }

		/// <summary>
		/// Holds two optional URLs, each dropped when null.
		/// </summary>
		[DataContract]
		public class VideoHash {
			[DataMember(Name = "player_url", IsRequired = false, EmitDefaultValue = false)]
			public String PlayerUrl { get; set; }

			[DataMember(Name = "file_url", IsRequired = false, EmitDefaultValue = false)]
			public String FileUrl { get; set; }

		}

		[DataMember(Name = "video", IsRequired = false, EmitDefaultValue = false)]
		public VideoHash Video { get; set; }

		/// <summary>
		/// Money comes from App.Platform.Api.Fields. This and CustomPrice are both dropped when
		/// null.
		/// </summary>
		[DataMember(Name = "price", IsRequired = false, EmitDefaultValue = false)]
		public Money Price { get; set; }

		[DataMember(Name = "custom_price", IsRequired = false, EmitDefaultValue = false)]
		public Money CustomPrice { get; set; }

		/// <summary>
		/// Plain Boolean, so false is still written, as with Expirable, Disabled, Subscribable and
		/// PauseAllowanceEnabled.
		/// </summary>
		[DataMember(Name = "single")]
		public Boolean Single { get; set; }

		[DataMember(Name = "expirable")]
		public Boolean Expirable { get; set; }

		/// <summary>
		/// EnumMember maps each value to its string: "day", "week" or "month".
		/// </summary>
		[DataContract]
		public enum ExpiresPeriodTypeEnum {
			[EnumMember(Value = "day")] Day = 0,
			[EnumMember(Value = "week")] Week = 1,
			[EnumMember(Value = "month")] Month = 2,
		}

		/// <summary>
		/// Nullable, so an absent key leaves it null rather than Day, the enum's 0 value.
		/// </summary>
		[DataMember(Name = "expires_period_type", IsRequired = false, EmitDefaultValue = false)]
		public ExpiresPeriodTypeEnum? ExpiresPeriodType { get; set; }

		/// <summary>
		/// Expiry amounts and the bookings limit are nullable Int64 values, and no conversion
		/// between them happens here.
		/// </summary>
		[DataMember(Name = "expires_in", IsRequired = false, EmitDefaultValue = false)]
		public Int64? ExpiresIn { get; set; }

		[DataMember(Name = "expires_ends_in", IsRequired = false, EmitDefaultValue = false)]
		public Int64? ExpiresEndsIn { get; set; }

		[DataMember(Name = "bookings_limit", IsRequired = false, EmitDefaultValue = false)]
		public Int64? BookingsLimit { get; set; }

		[DataMember(Name = "product_id")]
		public Int64 ProductId { get; set; }

		/// <summary>
		/// Without EmitDefaultValue = false, a null list is not skipped on write.
		/// </summary>
		[DataMember(Name = "service_package_services", IsRequired = false)]
		public List<ServicePackageService.Index> ServicePackageServices { get; set; }

		[DataMember(Name = "disabled")]
		public Boolean Disabled { get; set; }

		[DataMember(Name = "subscribable")]
		public Boolean Subscribable { get; set; }

		[DataMember(Name = "pause_allowance_enabled")]
		public Boolean PauseAllowanceEnabled { get; set; }

		/// <summary>
		/// A plain string that this model does not parse. It is dropped when null, as is the limit
		/// below.
		/// </summary>
		[DataMember(Name = "pause_allowance_type", IsRequired = false, EmitDefaultValue = false)]
		public String PauseAllowanceType { get; set; }

		[DataMember(Name = "pause_allowance_limit", IsRequired = false, EmitDefaultValue = false)]
		public Int64? PauseAllowanceLimit { get; set; }

		/// <summary>
		/// Like ServicePackageServices, this may be absent on read, but a null value is not skipped
		/// on write.
		/// </summary>
		[DataMember(Name = "user_visibility", IsRequired = false)]
		public List<UserVisibility.Index> UserVisibility { get; set; }

	}
}
