/*
 * Lists service categories with a GET, and builds on that list to look up one category id by name.
 */
using System;
using Member.Base.Api.Models.ServiceCategories.Index;
using System.Linq;
namespace Member.Base.Api.Controllers.Services
{
  public class ServiceCategoriesController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ServiceCategories.Index.Response> IndexAsync(Member.Base.Api.Models.ServiceCategories.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ServiceCategories.Index.Request();
          var uri = "/api/unified/services/service_categories";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ServiceCategories.Index.Request, Member.Base.Api.Models.ServiceCategories.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }
    /// <summary>
    /// Calls IndexAsync with a name filter and returns the Id of the first category in the
    /// response, or null when the list is empty; if several match, only the first as returned is
    /// used.
    /// </summary>
    public async System.Threading.Tasks.Task<long?> GetServiceCategoryIdAsync(string name)
    {
      var response = await this.IndexAsync(new Models.ServiceCategories.Index.Request{
        UnifiedFilters = new Models.ServiceCategories.Index.Request.UnifiedFiltersHash {Name = name}
      });
      return response.ServiceCategories.Count > 0 ? response.ServiceCategories.First().Id : (long?)null;
    }
}}
