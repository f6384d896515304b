/*
 * Lists content provider products: a null request is swapped for an empty one, ".json" is appended
 * to the fixed products route, and the request goes out as an HTTP GET whose typed response is
 * returned.
 */
using System;
using Member.Base.Api.Models.ContentProviderProducts.Index;
namespace Member.Base.Api.Controllers.Shop.Products
{
  public class ContentProviderProductsController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ContentProviderProducts.Index.Response> IndexAsync(Member.Base.Api.Models.ContentProviderProducts.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ContentProviderProducts.Index.Request();
          var uri = "/api/unified/shop/products/content_provider_products";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ContentProviderProducts.Index.Request, Member.Base.Api.Models.ContentProviderProducts.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

}}
