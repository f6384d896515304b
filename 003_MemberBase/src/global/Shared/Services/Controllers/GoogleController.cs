/*
 * Posts a checkout request to the google payments route and returns the typed checkout response
 * from the service client.
 */
using System;
using Member.Base.Api.Models.Google.Checkout;
namespace Member.Base.Api.Controllers.Shop.Payments
{
  public class GoogleController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Google.Checkout.Response> CheckoutAsync(Member.Base.Api.Models.Google.Checkout.Request request = null)
    {

            // A null request is replaced with an empty one before the POST, so callers may omit
            // it.
            request = request ?? new Member.Base.Api.Models.Google.Checkout.Request();
          var uri = "/api/unified/shop/payments/google/checkout";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Google.Checkout.Request, Member.Base.Api.Models.Google.Checkout.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

}}
