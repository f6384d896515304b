using System.Threading.Tasks;

namespace Member.Base.Payments
{
    /// <summary>
    /// The card number is passed as a string, while month, year and CVC are integers; the awaited
    /// result is the token.
    /// </summary>
    public interface IStripe
    {
        /// <summary>
        /// Creaates a payment token.
        /// </summary>
        /// <returns>The payment method token.</returns>
        /// <param name="cardNumber">Card number.</param>
        /// <param name="expiresMonth">Expires month.</param>
        /// <param name="expiresYear">Expires year.</param>
        /// <param name="cvc">the Card Verification Code (CVC) for this card</param>
        Task<string> CreatePaymentMethodToken(
            string cardNumber,
            int expiresMonth, int expiresYear,
            int cvc);

    }
}
