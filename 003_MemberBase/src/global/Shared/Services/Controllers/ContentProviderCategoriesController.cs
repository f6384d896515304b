/*
 * Fetches the content provider categories list with an HTTP GET to the shop products route,
 * passing the request, or an empty one when null is given, to the service client and returning its
 * typed response.
 */
using System;
using Member.Base.Api.Models.ContentProviderCategories.Index;
namespace Member.Base.Api.Controllers.Shop.Products
{
  public class ContentProviderCategoriesController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ContentProviderCategories.Index.Response> IndexAsync(Member.Base.Api.Models.ContentProviderCategories.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ContentProviderCategories.Index.Request();
          var uri = "/api/unified/shop/products/content_provider_categories";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ContentProviderCategories.Index.Request, Member.Base.Api.Models.ContentProviderCategories.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

}}
