/*
 * Models a member profile as the API exchanges it: personal and contact fields, a permission hash,
 * linked clients, card, strike-out window, a nested shipping address, image attachments, mandates
 * and errors. The members marked "Derived helpers" are not part of the contract and work on the
 * loaded values. PopulateShippingAddress fills gaps in the shipping address from the top-level
 * address fields. SetBillingAddressAsShipping keeps one snapshot of the shipping address in
 * _prevShippingAddress and then overwrites it, and RestorePreviousShippingAddress puts that
 * snapshot back, so a restore only acts after a set. Both raise change events through
 * ForceUpdateBindings, because the shipping setters raise none.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Profile {
	using System.ComponentModel;
	using App.Platform.Api.Fields;
	using Client;
	using CreditCard;
	using Client = Client.Index;
	using Newtonsoft.Json;
	using NodaTime;
	using Region = Region.Index;

	// ReSharper disable once InconsistentNaming

	[DataContract]
	public class Form {
		/// <summary>
		/// Has no EmitDefaultValue = false, so the id is written even when it is 0.
		/// </summary>
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		#region AltId

		/// <summary>
		/// With IsRequired = false the key may be absent on read, and with EmitDefaultValue = false
		/// a null value is left out on write. Most members below follow the same pattern.
		/// </summary>
		[DataMember(Name = "alt_id", IsRequired = false, EmitDefaultValue = false)]
		public String AltId { get; set; }

		#endregion

		#region Title

		[DataMember(Name = "title", IsRequired = false, EmitDefaultValue = false)]
		public String Title { get; set; }

		#endregion

		#region Name

		[DataMember(Name = "name", IsRequired = false, EmitDefaultValue = false)]
		public String Name { get; set; }

		#endregion

		#region Email

		[DataMember(Name = "email", IsRequired = false, EmitDefaultValue = false)]
		public String Email { get; set; }

		#endregion

		#region Town

		[DataMember(Name = "town", IsRequired = false, EmitDefaultValue = false)]
		public String Town { get; set; }

		#endregion

		#region Address 1

		[DataMember(Name = "address_1", IsRequired = false, EmitDefaultValue = false)]
		public String Address1 { get; set; }

		#endregion

		#region Address 2

		[DataMember(Name = "address_2", IsRequired = false, EmitDefaultValue = false)]
		public String Address2 { get; set; }

		#endregion

		#region Address 3

		[DataMember(Name = "address_3", IsRequired = false, EmitDefaultValue = false)]
		public String Address3 { get; set; }

		#endregion

		#region Phone No

		[DataMember(Name = "phone_no", IsRequired = false, EmitDefaultValue = false)]
		public String PhoneNo { get; set; }

		#endregion

		#region Mobile No

		[DataMember(Name = "mobile_no", IsRequired = false, EmitDefaultValue = false)]
		public String MobileNo { get; set; }

		#endregion

		#region Work No

		[DataMember(Name = "work_no", IsRequired = false, EmitDefaultValue = false)]
		public String WorkNo { get; set; }

		#endregion

		#region Postcode

		[DataMember(Name = "postcode", IsRequired = false, EmitDefaultValue = false)]
		public String Postcode { get; set; }

		#endregion

		#region Locale

		[DataMember(Name = "locale", IsRequired = false, EmitDefaultValue = false)]
		public String Locale { get; set; }

		#endregion

		#region HomeLocationId

		[DataMember(Name = "home_location_id", IsRequired = false, EmitDefaultValue = false)]
		public Int64? HomeLocationId { get; set; }

		#endregion

		#region DefaultLocationId

		[DataMember(Name = "default_location_id", IsRequired = false, EmitDefaultValue = false)]
		public Int64? DefaultLocationId { get; set; }

		#endregion

		#region Sex

		/// <summary>
		/// Null means the value was not given, and the key is then left out on write.
		/// </summary>
		[DataMember(Name = "sex", IsRequired = false, EmitDefaultValue = false)]
		public Boolean? Sex { get; set; }

		#endregion

		#region Height

		[DataMember(Name = "height", IsRequired = false, EmitDefaultValue = false)]
		public Int64? Height { get; set; }

		#endregion

		#region Weight

		[DataMember(Name = "weight", IsRequired = false, EmitDefaultValue = false)]
		public Int64? Weight { get; set; }

		#endregion

		#region Dob

		/// <summary>
		/// NodaTime LocalDate is a calendar date with no time of day or time zone.
		/// </summary>
		[DataMember(Name = "dob", IsRequired = false, EmitDefaultValue = false)]
		public LocalDate? Dob { get; set; }

		#endregion

		/// <summary>
		/// Holds two lists of Int64 ids, each dropped from the output when null.
		/// </summary>
		[DataContract]
		public class HashedPermissionsHash {
			[DataMember(Name = "book_for", IsRequired = false, EmitDefaultValue = false)]
			public List<Int64> BookFor { get; set; }

			[DataMember(Name = "email_redirection_for", IsRequired = false, EmitDefaultValue = false)]
			public List<Int64> EmailRedirectionFor { get; set; }
		}

		/// <summary>
		/// Unlike its neighbours, this member does not set EmitDefaultValue = false, so a null hash
		/// is not skipped on that account.
		/// </summary>
		[DataMember(Name = "hashed_permissions")]
		public HashedPermissionsHash HashedPermissions { get; set; }

		[DataMember(Name = "linked_clients", IsRequired = false, EmitDefaultValue = false)]
		public List<Client> LinkedClients { get; set; }

		#region CountryId

		[DataMember(Name = "country_id", IsRequired = false, EmitDefaultValue = false)]
		public Int64? CountryId { get; set; }

		#endregion

		[DataMember(Name = "credit_card", IsRequired = false, EmitDefaultValue = false)]
		public CreditCard.Index CreditCard { get; set; }

		/// <summary>
		/// This and StrikeOutTill bound the window that IsBookingBanned tests.
		/// </summary>
		[DataMember(Name = "strike_out_from", IsRequired = false, EmitDefaultValue = false)]
		public Instant? StrikeOutFrom { get; set; }

		[DataMember(Name = "strike_out_till", IsRequired = false, EmitDefaultValue = false)]
		public Instant? StrikeOutTill { get; set; }

		[DataMember(Name = "strike_count", IsRequired = false, EmitDefaultValue = false)]
		public Int64? StrikeCount { get; set; }

		/// <summary>
		/// Implements INotifyPropertyChanged, but its auto-property setters raise nothing. Code
		/// that changes fields must call ForceUpdateBindings for bound views to refresh.
		/// </summary>
		[DataContract]
		public class ShippingAddressHash : INotifyPropertyChanged {
			#region Title

			[DataMember(Name = "title", IsRequired = false, EmitDefaultValue = false)]
			public String Title { get; set; }

			#endregion

			#region Name

			[DataMember(Name = "name", IsRequired = false, EmitDefaultValue = false)]
			public String Name { get; set; }

			#endregion

			#region Email

			[DataMember(Name = "email", IsRequired = false, EmitDefaultValue = false)]
			public String Email { get; set; }

			#endregion

			#region CountryId

			[DataMember(Name = "country_id", IsRequired = false, EmitDefaultValue = false)]
			public Int64? CountryId { get; set; }

			#endregion

			#region Town

			[DataMember(Name = "town", IsRequired = false, EmitDefaultValue = false)]
			public String Town { get; set; }

			#endregion

			#region Postcode

			[DataMember(Name = "postcode", IsRequired = false, EmitDefaultValue = false)]
			public String Postcode { get; set; }

			#endregion

			#region Address 1

			[DataMember(Name = "address_1", IsRequired = false, EmitDefaultValue = false)]
			public String Address1 { get; set; }

			#endregion

			#region Address 2

			[DataMember(Name = "address_2", IsRequired = false, EmitDefaultValue = false)]
			public String Address2 { get; set; }

			#endregion

			#region Address 3

			[DataMember(Name = "address_3", IsRequired = false, EmitDefaultValue = false)]
			public String Address3 { get; set; }

			#endregion

			#region Phone No

			[DataMember(Name = "phone_no", IsRequired = false, EmitDefaultValue = false)]
			public String PhoneNo { get; set; }

			#endregion

			#region Mobile No

			[DataMember(Name = "mobile_no", IsRequired = false, EmitDefaultValue = false)]
			public String MobileNo { get; set; }

			#endregion

			#region Work No

			[DataMember(Name = "work_no", IsRequired = false, EmitDefaultValue = false)]
			public String WorkNo { get; set; }

			#endregion

			#region INotifyPropertyChanged
			public event PropertyChangedEventHandler PropertyChanged;

			/// <summary>
			/// Raises one PropertyChanged event for each of the twelve fields. When there are no
			/// subscribers, the ?. calls do nothing.
			/// </summary>
			public void ForceUpdateBindings() {
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Email)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Address1)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Address2)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Address3)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CountryId)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Postcode)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(WorkNo)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MobileNo)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PhoneNo)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Town)));
			}
			#endregion
		}

		[DataMember(Name = "shipping_address", IsRequired = false, EmitDefaultValue = false)]
		public ShippingAddressHash ShippingAddress { get; set; }

		/// <summary>
		/// Marked with Json.NET's JsonProperty rather than DataMember, and
		/// NullValueHandling.Include makes Json.NET write "image": null instead of dropping the
		/// key.
		/// </summary>
		[JsonProperty("image", NullValueHandling = NullValueHandling.Include)]
	    public Attachment Image { get; set; }

		[JsonProperty("cover_photo", NullValueHandling = NullValueHandling.Include)]
	    public Attachment CoverPhoto { get; set; }

		[DataMember(Name = "gocardless_mandates", IsRequired = false, EmitDefaultValue = false)]
	    public List<Mandate.Index> GocardlessMandates { get; set; }

		/// <summary>
		/// Errors has no EmitDefaultValue = false, so the key is not skipped when the list is null.
		/// </summary>
		[DataMember(Name = "errors")]
		public List<Error.Index> Errors { get; set; }

		#region Derived helpers

		/// <summary>
		/// Has no DataMember, so the contract leaves it out.
		/// </summary>
		public Boolean IsBookingBanned {
			// True when now lies inside the window, with both ends inclusive. A missing bound
			// falls back to default(Instant), the Unix epoch. With 10:00 to 12:00 UTC, the result
			// is true at 11:00 and at 12:00 itself, and false at 12:01. A missing StrikeOutTill
			// makes the result false, and a missing StrikeOutFrom with a future StrikeOutTill
			// makes it true.
			get { return (StrikeOutFrom.GetValueOrDefault().ToDateTimeUtc() <= DateTime.UtcNow && DateTime.UtcNow <= StrikeOutTill.GetValueOrDefault().ToDateTimeUtc()); }
		}

	    public void PopulateShippingAddress()
	    {
	        // Creates the shipping hash if none is loaded, so the field copies below cannot hit
	        // null.
	        ShippingAddress = ShippingAddress ?? new ShippingAddressHash();
	        // ?? replaces only null, so an empty string already in a shipping field is kept.
	        // Nothing here raises change events.
	        ShippingAddress.Title = ShippingAddress.Title ?? Title;
	        ShippingAddress.Name = ShippingAddress.Name ?? Name;
	        ShippingAddress.Email = ShippingAddress.Email ?? Email;
	        ShippingAddress.Address1 = ShippingAddress.Address1 ?? Address1;
	        ShippingAddress.Address2 = ShippingAddress.Address2 ?? Address2;
	        ShippingAddress.Address3 = ShippingAddress.Address3 ?? Address3;
	        ShippingAddress.CountryId = ShippingAddress.CountryId ?? CountryId;
	        ShippingAddress.Postcode = ShippingAddress.Postcode ?? Postcode;
	        ShippingAddress.WorkNo = ShippingAddress.WorkNo ?? WorkNo;
	        ShippingAddress.MobileNo = ShippingAddress.MobileNo ?? MobileNo;
	        ShippingAddress.PhoneNo = ShippingAddress.PhoneNo ?? PhoneNo;
	        ShippingAddress.Town = ShippingAddress.Town ?? Town;
	    }

	    /// <summary>
	    /// Snapshot taken by SetBillingAddressAsShipping. Null means there is nothing to restore.
	    /// It is not a DataMember, so it is never serialized.
	    /// </summary>
	    private ShippingAddressHash _prevShippingAddress;

		public void SetBillingAddressAsShipping()
		{
		    ShippingAddress = ShippingAddress ?? new ShippingAddressHash();

			// A new snapshot is taken on every call. Calling twice in a row therefore stores the
			// already-copied top-level values, and the earlier shipping values can no longer be
			// restored.
			_prevShippingAddress = new ShippingAddressHash();
			_prevShippingAddress.Title = ShippingAddress.Title;
			_prevShippingAddress.Name = ShippingAddress.Name;
			_prevShippingAddress.Email = ShippingAddress.Email;
			_prevShippingAddress.Address1 = ShippingAddress.Address1;
			_prevShippingAddress.Address2 = ShippingAddress.Address2;
			_prevShippingAddress.Address3 = ShippingAddress.Address3;
			_prevShippingAddress.CountryId = ShippingAddress.CountryId;
			_prevShippingAddress.Postcode = ShippingAddress.Postcode;
			_prevShippingAddress.WorkNo = ShippingAddress.WorkNo;
			_prevShippingAddress.MobileNo = ShippingAddress.MobileNo;
			_prevShippingAddress.PhoneNo = ShippingAddress.PhoneNo;
			_prevShippingAddress.Town = ShippingAddress.Town;

            // Copies every field unconditionally, so nulls in the top-level fields clear the
            // matching shipping fields.
            ShippingAddress.Title = Title;
            ShippingAddress.Name = Name;
            ShippingAddress.Email = Email;
            ShippingAddress.Address1 = Address1;
            ShippingAddress.Address2 = Address2;
            ShippingAddress.Address3 = Address3;
            ShippingAddress.CountryId = CountryId;
            ShippingAddress.Postcode = Postcode;
            ShippingAddress.WorkNo = WorkNo;
            ShippingAddress.MobileNo = MobileNo;
            ShippingAddress.PhoneNo = PhoneNo;
            ShippingAddress.Town = Town;

            // Needed because the setters above raise no events.
            ShippingAddress.ForceUpdateBindings();
		}

		public void RestorePreviousShippingAddress()
		{
			// Without a snapshot the method returns without changing anything and without raising
			// events.
			if (_prevShippingAddress == null) {
				return;
			}

			ShippingAddress.Title = _prevShippingAddress.Title;
			ShippingAddress.Name = _prevShippingAddress.Name;
			ShippingAddress.Email = _prevShippingAddress.Email;
			ShippingAddress.Address1 = _prevShippingAddress.Address1;
			ShippingAddress.Address2 = _prevShippingAddress.Address2;
			ShippingAddress.Address3 = _prevShippingAddress.Address3;
			ShippingAddress.CountryId = _prevShippingAddress.CountryId;
			ShippingAddress.Postcode = _prevShippingAddress.Postcode;
			ShippingAddress.WorkNo = _prevShippingAddress.WorkNo;
			ShippingAddress.MobileNo = _prevShippingAddress.MobileNo;
			ShippingAddress.PhoneNo = _prevShippingAddress.PhoneNo;
			ShippingAddress.Town = _prevShippingAddress.Town;
			// Clearing the snapshot makes a second restore a no-op until the next
			// SetBillingAddressAsShipping.
			_prevShippingAddress = null;

			ShippingAddress.ForceUpdateBindings();
		}

		public Boolean IsBillingAsShipping
		{
			get
			{
				// String == compares values, and two nulls count as equal, as do two null Int64?
				// values. Both Town fields null counts as a match, while "" against null does not.
				// Right after SetBillingAddressAsShipping this returns true.
				return (
					ShippingAddress != null &&
						ShippingAddress.Title == Title &&
						ShippingAddress.Name == Name &&
						ShippingAddress.Email == Email &&
						ShippingAddress.Address1 == Address1 &&
						ShippingAddress.Address2 == Address2 &&
						ShippingAddress.Address3 == Address3 &&
						ShippingAddress.CountryId == CountryId &&
						ShippingAddress.Postcode == Postcode &&
						ShippingAddress.WorkNo == WorkNo &&
						ShippingAddress.MobileNo == MobileNo &&
						ShippingAddress.PhoneNo == PhoneNo &&
						ShippingAddress.Town == Town
				);
			}
		}
        #endregion
	}
}
