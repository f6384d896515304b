/*
 * Maps one payment transaction record to and from its snake_case wire names. Nearly every member
 * is nullable with EmitDefaultValue set to false. A record can therefore carry any subset of
 * fields, and unset fields are dropped from the output instead of being written as null. Money
 * figures such as balance, amount and discounts amount travel as plain strings, while total uses
 * the platform's money field type.
 */
using System.Runtime.Serialization;
using NodaTime;

namespace Member.Base.Api.Models.Serialize.PaymentTransaction
{
    [DataContract]
    public class Money
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }

        /// <summary>
        /// These are nullable NodaTime instants, so a missing timestamp stays null instead of
        /// falling back to the Instant default, the Unix epoch.
        /// </summary>
        [DataMember(Name = "created_at", EmitDefaultValue = false)]
        public Instant? CreatedAt { get; set; }

        [DataMember(Name = "paid_at", EmitDefaultValue = false)]
        public Instant? PaidAt { get; set; }

        [DataMember(Name = "quantity", EmitDefaultValue = false)]
        public long? Quantity { get; set; }

        [DataMember(Name = "section", EmitDefaultValue = false)]
        public string Section { get; set; }

        [DataMember(Name = "product_name", EmitDefaultValue = false)]
        public string ProductName { get; set; }

        [DataMember(Name = "transaction_type", EmitDefaultValue = false)]
        public string TransactionType { get; set; }

        [DataMember(Name = "reference", EmitDefaultValue = false)]
        public string Reference { get; set; }

        [DataMember(Name = "document_ref", EmitDefaultValue = false)]
        public string DocumentRef { get; set; }

        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        [DataMember(Name = "created_by", EmitDefaultValue = false)]
        public string CreatedBy { get; set; }

        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }

        [DataMember(Name = "payment_method", EmitDefaultValue = false)]
        public string PaymentMethod { get; set; }

        [DataMember(Name = "payee", EmitDefaultValue = false)]
        public string Payee { get; set; }

        [DataMember(Name = "client_name", EmitDefaultValue = false)]
        public string ClientName { get; set; }

        [DataMember(Name = "location_name", EmitDefaultValue = false)]
        public string LocationName { get; set; }

        /// <summary>
        /// The installment number and count are separate nullable longs. Both stay null, and are
        /// omitted from the output, when the payload has no installment data.
        /// </summary>
        [DataMember(Name = "installment_number", EmitDefaultValue = false)]
        public long? InstallmentNumber { get; set; }

        [DataMember(Name = "installments_count", EmitDefaultValue = false)]
        public long? InstallmentsCount { get; set; }

        /// <summary>
        /// Balance and amount are strings, so the text is kept exactly as sent, and any parsing or
        /// arithmetic is up to the caller.
        /// </summary>
        [DataMember(Name = "balance", EmitDefaultValue = false)]
        public string Balance { get; set; }

        [DataMember(Name = "amount", EmitDefaultValue = false)]
        public string Amount { get; set; }

        /// <summary>
        /// Unlike the members around it, total has no EmitDefaultValue setting, so it is always
        /// written, as null when unset.
        /// </summary>
        [DataMember(Name = "total")]
        public App.Platform.Api.Fields.Money Total { get; set; }

        [DataMember(Name = "discounts_amount", EmitDefaultValue = false)]
        public string DiscountsAmount { get; set; }

        [DataMember(Name = "receipt_url", EmitDefaultValue = false)]
        public string ReceiptUrl { get; set; }

        [DataMember(Name = "payment_id", EmitDefaultValue = false)]
        public long? PaymentId { get; set; }

        [DataMember(Name = "client_id", EmitDefaultValue = false)]
        public long? ClientId { get; set; }
    }
}
