/*
 * Carries a client's service package assignment between the API's JSON and the app in two shapes:
 * Index for lists and Show for a single record. Both classes are opt-in DataContracts, so only
 * members marked DataMember are read or written, under the snake_case names given. Show repeats
 * Index's fields, adds the pause allowance used and the future installment dates, and nests the
 * fuller ServicePackageShow instead of ServicePackageIndex.
 */
using App.Platform.Api.Fields;
using Member.Base.Resources;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Service = Member.Base.Api.Models.Serialize.Service.Show;
using ServicePackageIndex = Member.Base.Api.Models.Serialize.ServicePackage.Index;
using ServicePackageShow = Member.Base.Api.Models.Serialize.ServicePackage.Show;

namespace Member.Base.Api.Models.Serialize.ClientServicePackage
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "assigned_at")]
        public Instant AssignedAt { get; set; }
        /// <summary>
        /// EmitDefaultValue = false leaves the key out when the value is null, so a package with no
        /// expiry sends no expires_at key rather than a null.
        /// </summary>
        [DataMember(Name = "expires_at", EmitDefaultValue = false)]
        public Instant? ExpiresAt { get; set; }
        [DataMember(Name = "total_credits")]
        public long TotalCredits { get; set; }
        [DataMember(Name = "used_credits")]
        public long UsedCredits { get; set; }
        [DataMember(Name = "refunded")]
        public bool Refunded { get; set; }
        [DataMember(Name = "paused")]
        public bool Paused { get; set; }
        /// <summary>
        /// Both pause dates are nullable and dropped from output when null, so readers must handle
        /// either one being absent.
        /// </summary>
        [DataMember(Name = "pause_start_on", EmitDefaultValue = false)]
        public LocalDate? PauseStartOn { get; set; }
        [DataMember(Name = "pause_end_on", EmitDefaultValue = false)]
        public LocalDate? PauseEndOn { get; set; }
        [DataMember(Name = "cost_discount")]
        public Money CostDiscount { get; set; }
        [DataMember(Name = "service_package")]
        public ServicePackageIndex ServicePackage { get; set; }
    }

    [DataContract]
    public class Show
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "assigned_at")]
        public Instant AssignedAt { get; set; }
        [DataMember(Name = "expires_at", EmitDefaultValue = false)]
        public Instant? ExpiresAt { get; set; }
        [DataMember(Name = "total_credits")]
        public long TotalCredits { get; set; }
        [DataMember(Name = "used_credits")]
        public long UsedCredits { get; set; }
        [DataMember(Name = "refunded")]
        public bool Refunded { get; set; }
        [DataMember(Name = "cost_discount")]
        public Money CostDiscount { get; set; }
        [DataMember(Name = "pause_allowance_used")]
        public long PauseAllowanceUsed { get; set; }
        [DataMember(Name = "paused")]
        public bool Paused { get; set; }
        [DataMember(Name = "pause_start_on", EmitDefaultValue = false)]
        public LocalDate? PauseStartOn { get; set; }
        /// <summary>
        /// The C# name differs from the wire key future_installment_dates; the DataMember name, not
        /// the property name, is what binds to the JSON.
        /// </summary>
        [DataMember(Name = "future_installment_dates", EmitDefaultValue = false)]
        public List<LocalDate> PossiblePauseDates { get; set; }
        [DataMember(Name = "pause_end_on", EmitDefaultValue = false)]
        public LocalDate? PauseEndOn { get; set; }
        [DataMember(Name = "service_package")]
        public ServicePackageShow ServicePackage { get; set; }
    }
}
