/*
 * Turns card details into a Stripe payment method id, using the publishable key from the resolved
 * Configuration.
 */
using System.Threading.Tasks;
using App.Platform.Ioc;
using Com.Stripe.Android;
using Member.Base.Api;
using Member.Base.Payments;

namespace Member.TORBETOR.Android.Payments
{
    /// <summary>Card payment methods through Stripe's Android SDK, with the club's publishable key.</summary>
    [Provides(typeof(IStripe))]
    public class Stripe : IStripe
    {
        public async Task<string> CreatePaymentMethodToken(string cardNumber, int expiresMonth, int expiresYear, int cvc)
        {
            try
            {
                var stripe = new Com.Stripe.Android.Stripe(App.Platform.Android.Platform.MainActivity.Instance, Resolver.Resolve<Configuration>().Stripe?.Key);
                // The CVC is padded to at least three digits, so 7 becomes "007" and 1234 stays
                // "1234".
                var paymentMethod = await stripe.CreatePaymentMethodAsync(new Card(cardNumber, expiresMonth, expiresYear, cvc.ToString("000")));

                return paymentMethod.Id;
            }
            catch (CardException)
            {
                // A card Stripe rejects yields null; any other exception still propagates to the
                // caller.
                return null;
            }
        }
    }
}
