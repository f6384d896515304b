/*
 * Describes a service package: name, description, logo, a price and a custom price as Money
 * values, whether it can be subscribed to and whether it is, the subscription's payment type, and
 * the services it contains. Id, name and subscribable are always written. The other members are
 * left out of the payload when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ServicePackage
{
    [DataContract]
    public class Index
    {
        /// <summary>
        /// Payment types travel as the strings upfront and installment, not as the numbers 0 and 1.
        /// </summary>
        [DataContract]
        public enum PaymentType
        {
            [EnumMember(Value = "upfront")]
            Upfront = 0,

            [EnumMember(Value = "installment")]
            Installment = 1,
        }

        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "logo_url", EmitDefaultValue = false)]
        public string LogoUrl { get; set; }

        [DataMember(Name = "price", EmitDefaultValue = false)]
        public App.Platform.Api.Fields.Money Price { get; set; }

        [DataMember(Name = "custom_price", EmitDefaultValue = false)]
        public App.Platform.Api.Fields.Money CustomPrice { get; set; }

        [DataMember(Name = "subscribable")]
        public bool Subscribable { get; set; }

        [DataMember(Name = "subscribed", EmitDefaultValue = false)]
        public bool? Subscribed { get; set; }

        [DataMember(Name = "subscription_payment_type", EmitDefaultValue = false)]
        public PaymentType? SubscriptionPaymentType { get; set; }

        [DataMember(Name = "service_package_services", EmitDefaultValue = false)]
        public List<ServicePackageService.Index> ServicePackageServices { get; set; }
    }
}
