/*
 * Posts a subscribe request to the gocardless payments route and returns the typed subscribe
 * response.
 */
using System;
using Member.Base.Api.Models.Gocardless.Subscribe;
namespace Member.Base.Api.Controllers.Shop.Payments
{
  public class GocardlessController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Gocardless.Subscribe.Response> SubscribeAsync(Member.Base.Api.Models.Gocardless.Subscribe.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Gocardless.Subscribe.Request();
          // Ends up as /api/unified/shop/payments/gocardless/subscribe.json once ".json" is
          // appended, and is sent with POST rather than GET.
          var uri = "/api/unified/shop/payments/gocardless/subscribe";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Gocardless.Subscribe.Request, Member.Base.Api.Models.Gocardless.Subscribe.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

}}
