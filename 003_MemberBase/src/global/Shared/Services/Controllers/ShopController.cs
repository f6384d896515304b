/*
 * Sends the two shop actions, purchase and subscribe, as POSTs to /api/unified/shop/shop/ routes
 * with ".json" appended, returning each typed response; a null request is replaced with an empty
 * one first. The two methods share nothing and can be called in either order.
 */
using System;
using Member.Base.Api.Models.Shop.Purchase;
using Member.Base.Api.Models.Shop.Subscribe;
namespace Member.Base.Api.Controllers.Shop
{
  public class ShopController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Shop.Purchase.Response> PurchaseAsync(Member.Base.Api.Models.Shop.Purchase.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Shop.Purchase.Request();
          var uri = "/api/unified/shop/shop/purchase";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Shop.Purchase.Request, Member.Base.Api.Models.Shop.Purchase.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Shop.Subscribe.Response> SubscribeAsync(Member.Base.Api.Models.Shop.Subscribe.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Shop.Subscribe.Request();
          // Subscribe differs from purchase only in the last path segment and in its request and
          // response models.
          var uri = "/api/unified/shop/shop/subscribe";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Shop.Subscribe.Request, Member.Base.Api.Models.Shop.Subscribe.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

}}
