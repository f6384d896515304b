/*
 * Drives the two stripe payment steps, checkout and confirm, each as a POST to its own route with
 * ".json" appended and the typed response returned.
 */
using System;
using Member.Base.Api.Models.Stripe.Checkout;
using Member.Base.Api.Models.Stripe.Confirm;
namespace Member.Base.Api.Controllers.Shop.Payments
{
  public class StripeController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Stripe.Checkout.Response> CheckoutAsync(Member.Base.Api.Models.Stripe.Checkout.Request request = null)
    {

            // A null request becomes an empty one before sending.
            request = request ?? new Member.Base.Api.Models.Stripe.Checkout.Request();
          var uri = "/api/unified/shop/payments/stripe/checkout";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Stripe.Checkout.Request, Member.Base.Api.Models.Stripe.Checkout.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

    /// <summary>
    /// Confirm posts to /api/unified/shop/payments/stripe/confirm.json; the code itself enforces no
    /// order between CheckoutAsync and ConfirmAsync, so any sequencing is up to the caller.
    /// </summary>
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Stripe.Confirm.Response> ConfirmAsync(Member.Base.Api.Models.Stripe.Confirm.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Stripe.Confirm.Request();
          var uri = "/api/unified/shop/payments/stripe/confirm";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Stripe.Confirm.Request, Member.Base.Api.Models.Stripe.Confirm.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

}}
