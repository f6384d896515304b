/*
 * Reads service packages: IndexAsync GETs the whole list and ShowAsync GETs one package by id,
 * each replacing a null request with an empty one and returning the typed response from the
 * service client.
 */
using System;
using Member.Base.Api.Models.ServicePackages.Index;
using Member.Base.Api.Models.ServicePackages.Show;
namespace Member.Base.Api.Controllers.Services
{
  public class ServicePackagesController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ServicePackages.Index.Response> IndexAsync(Member.Base.Api.Models.ServicePackages.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ServicePackages.Index.Request();
          // Becomes /api/unified/services/service_packages.json; the list route takes no id.
          var uri = "/api/unified/services/service_packages";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ServicePackages.Index.Request, Member.Base.Api.Models.ServicePackages.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ServicePackages.Show.Response> ShowAsync(long id, Member.Base.Api.Models.ServicePackages.Show.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ServicePackages.Show.Request();
          // For id 9 the GET goes to /api/unified/services/service_packages/9.json.
          var uri = "/api/unified/services/service_packages/" + string.Format("{0}", id);
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ServicePackages.Show.Request, Member.Base.Api.Models.ServicePackages.Show.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

}}
