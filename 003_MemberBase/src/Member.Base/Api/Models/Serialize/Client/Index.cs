/*
 * Client record exchanged with the API. Most members use data-contract attributes; the two image
 * fields use Json.Net attributes. Nullable members marked EmitDefaultValue = false vanish from the
 * JSON when unset. The rest, such as dob, deleted and hashed_permissions, are always written, null
 * included. Initials is computed from Name and has no serialization attribute, so it stays out of
 * the JSON.
 */
using App.Platform.Api.Fields;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NodaTime;
using Member.Base.Api.Models.Serialize.Country;

namespace Member.Base.Api.Models.Serialize.Client
{
	[DataContract]
	public class Index
	{
		[DataMember(Name = "id")]
		public long Id { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "email")]
		public string Email { get; set; }

		[DataMember(Name = "title", EmitDefaultValue = false)]
		public string Title { get; set; }

		[DataMember(Name = "phone_no", EmitDefaultValue = false)]
		public string PhoneNo { get; set; }

		[DataMember(Name = "mobile_no", EmitDefaultValue = false)]
		public string MobileNo { get; set; }

		[DataMember(Name = "work_no", EmitDefaultValue = false)]
		public string WorkNo { get; set; }

		/// <summary>
		/// Nullable, so an unset value sends nothing instead of false.
		/// </summary>
		[DataMember(Name = "sex", EmitDefaultValue = false)]
		public bool? Sex { get; set; }

		[DataMember(Name = "dob")]
		public string Dob { get; set; }

		[DataMember(Name = "town", EmitDefaultValue = false)]
		public string Town { get; set; }

		[DataMember(Name = "address_1", EmitDefaultValue = false)]
		public string Address1 { get; set; }

		[DataMember(Name = "address_2", EmitDefaultValue = false)]
		public string Address2 { get; set; }

		[DataMember(Name = "address_3", EmitDefaultValue = false)]
		public string Address3 { get; set; }

		/// <summary>
		/// Plain bool that is always written. DisabledUntil and DisabledDescription below are
		/// omitted when null.
		/// </summary>
		[DataMember(Name = "disabled")]
		public bool Disabled { get; set; }

		[DataMember(Name = "disabled_until", EmitDefaultValue = false)]
		public LocalDate? DisabledUntil { get; set; }

		[DataMember(Name = "disabled_description", EmitDefaultValue = false)]
		public string DisabledDescription { get; set; }

		[DataMember(Name = "alt_id", EmitDefaultValue = false)]
		public string AltId { get; set; }

		[DataMember(Name = "allocated_trainers", EmitDefaultValue = false)]
		public bool? AllocatedTrainers { get; set; }

		[DataMember(Name = "appointment_permission_code", EmitDefaultValue = false)]
		public string AppointmentPermissionCode { get; set; }

		[DataMember(Name = "disability_ids")]
		public string DisabilityIds { get; set; }

		[DataMember(Name = "tormerix_user_id")]
		public string TormerixUserId { get; set; }

		[DataMember(Name = "access_pin", EmitDefaultValue = false)]
		public string AccessPin { get; set; }

		[DataMember(Name = "network_membership_number", EmitDefaultValue = false)]
		public string NetworkMembershipNumber { get; set; }

		[DataMember(Name = "deleted")]
		public string Deleted { get; set; }

		/// <summary>
		/// Non-nullable, so it is sent as 0 when never set.
		/// </summary>
		[DataMember(Name = "home_location_id")]
		public long HomeLocationId { get; set; }

		/// <summary>
		/// Uses a Json.Net attribute instead of DataMember. NullValueHandling.Include makes a
		/// missing image go out as an explicit null instead of being dropped.
		/// </summary>
		[JsonProperty("image", NullValueHandling = NullValueHandling.Include)]
		public Attachment Image { get; set; }

		[JsonProperty("cover_photo", NullValueHandling = NullValueHandling.Include)]
		public Attachment CoverPhoto { get; set; }

		[DataMember(Name = "country", EmitDefaultValue = false)]
		public Serialize.Country.Index Country { get; set; }

		[DataMember(Name = "allocated_to", EmitDefaultValue = false)]
		public List<Member.Base.Api.Models.Serialize.User.Lookup> AllocatedTo { get; set; }

		/// <summary>
		/// Takes the first character of each space-separated word, with no case change and no
		/// length cap; for example, "north gym team" gives "ngt". It reads Name directly, so Name
		/// must be set.
		/// </summary>
		public string Initials => string.Concat(Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x[0]));

		/// <summary>
		/// The hash itself is written even when null. Each list inside it is omitted when null.
		/// </summary>
		[DataMember(Name = "hashed_permissions")]
		public HashedPermissionsHash HashedPermissions { get; set; }

		[DataContract]
		public class HashedPermissionsHash
		{
			[DataMember(Name = "book_for", EmitDefaultValue = false)]
			public List<long> BookFor { get; set; }

			[DataMember(Name = "email_redirection_for", EmitDefaultValue = false)]
			public List<long> EmailRedirectionFor { get; set; }
		}
	}
}
