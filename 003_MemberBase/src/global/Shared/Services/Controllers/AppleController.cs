/*
 * Posts a checkout request to the apple payments route and returns the typed checkout response
 * from the service client.
 */
using System;
using Member.Base.Api.Models.Apple.Checkout;
namespace Member.Base.Api.Controllers.Shop.Payments
{
  public class AppleController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Apple.Checkout.Response> CheckoutAsync(Member.Base.Api.Models.Apple.Checkout.Request request = null)
    {

            // A null request becomes an empty one, so SendAsync always receives a request object
            // to post.
            request = request ?? new Member.Base.Api.Models.Apple.Checkout.Request();
          var uri = "/api/unified/shop/payments/apple/checkout";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Apple.Checkout.Request, Member.Base.Api.Models.Apple.Checkout.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

}}
