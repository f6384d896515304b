/*
 * Fetches content provider product types by sending the request, or a new empty request when none
 * is passed, as a GET to /api/unified/shop/products/content_provider_product_types.json and
 * returning the typed response.
 */
using System;
using Member.Base.Api.Models.ContentProviderProductTypes.Index;
namespace Member.Base.Api.Controllers.Shop.Products
{
  public class ContentProviderProductTypesController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ContentProviderProductTypes.Index.Response> IndexAsync(Member.Base.Api.Models.ContentProviderProductTypes.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ContentProviderProductTypes.Index.Request();
          var uri = "/api/unified/shop/products/content_provider_product_types";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ContentProviderProductTypes.Index.Request, Member.Base.Api.Models.ContentProviderProductTypes.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

}}
