// Stand-in for the Stripe Android SDK's card payment methods: checks a card as the SDK does before it sends it
// (the number by its Luhn sum, an expiry not past, a 3 or 4 digit CVC) and names a payment method for it that the
// club's server can charge (pm_<brand>_<last 4>_<id>). It charges nothing: whether a payment is paid is the server's answer.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;

namespace Com.Stripe.Android
{
    public class Stripe
    {
        // The key names the club's account at the processor; cards are checked the same for every account.
        public Stripe(Context context, string publishableKey) { }

        // A payment method for a valid card; a CardException says which detail is wrong.
        public Task<PaymentMethod> CreatePaymentMethodAsync(Card card)
        {
            var digits = card.Number?.Replace(" ", string.Empty) ?? string.Empty;
            if (digits.Length < 12 || digits.Length > 19 || !digits.All(char.IsDigit) || !PassesLuhn(digits))
                return Task.FromException<PaymentMethod>(new CardException("number", "Your card number is incorrect."));
            var year = card.ExpYear < 100 ? 2000 + card.ExpYear : card.ExpYear;
            if (card.ExpMonth < 1 || card.ExpMonth > 12 || new DateTime(year, card.ExpMonth, 1).AddMonths(1) <= DateTime.UtcNow)
                return Task.FromException<PaymentMethod>(new CardException("exp_month", "Your card's expiration date is incorrect."));
            if (card.Cvc == null || card.Cvc.Length < 3 || card.Cvc.Length > 4 || !card.Cvc.All(char.IsDigit))
                return Task.FromException<PaymentMethod>(new CardException("cvc", "Your card's security code is incorrect."));
            return Task.FromResult(new PaymentMethod($"pm_{BrandOf(digits)}_{digits.Substring(digits.Length - 4)}_{Guid.NewGuid():N}"));
        }

        static bool PassesLuhn(string digits)
        {
            var sum = 0;
            for (var i = 0; i < digits.Length; i++)
            {
                var digit = digits[digits.Length - 1 - i] - '0';
                if (i % 2 == 1)
                    digit = digit * 2 > 9 ? digit * 2 - 9 : digit * 2;
                sum += digit;
            }
            return sum % 10 == 0;
        }

        static string BrandOf(string digits)
        {
            if (digits.StartsWith("4")) return "visa";
            if (digits.StartsWith("34") || digits.StartsWith("37")) return "amex";
            if (digits[0] == '5' && digits[1] >= '1' && digits[1] <= '5' || digits[0] == '2') return "mastercard";
            return "card";
        }
    }

    public class Card
    {
        public Card(string number, int expMonth, int expYear, string cvc)
        {
            Number = number;
            ExpMonth = expMonth;
            ExpYear = expYear;
            Cvc = cvc;
        }

        public string Number { get; }
        public int ExpMonth { get; }
        public int ExpYear { get; }
        public string Cvc { get; }
    }

    public class PaymentMethod
    {
        public PaymentMethod(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public class CardException : Exception
    {
        public CardException(string param, string message) : base(param + ": " + message) { }
    }
}
