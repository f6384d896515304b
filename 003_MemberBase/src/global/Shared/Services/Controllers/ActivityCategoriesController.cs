/*
 * Fetches the activity category list by sending the given request as an HTTP GET to the activity
 * categories route and returning the typed response.
 */
using System;
using Member.Base.Api.Models.ActivityCategories.Index;
namespace Member.Base.Api.Controllers.Services
{
  public class ActivityCategoriesController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ActivityCategories.Index.Response> IndexAsync(Member.Base.Api.Models.ActivityCategories.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ActivityCategories.Index.Request();
          // With ".json" appended, the request goes to
          // /api/unified/services/activity_categories.json.
          var uri = "/api/unified/services/activity_categories";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ActivityCategories.Index.Request, Member.Base.Api.Models.ActivityCategories.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

}}
