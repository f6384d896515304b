/*
 * Reads services: a list GET and a single-service GET by id, both sent through the service client
 * after a null request is swapped for an empty one.
 */
using System;
using Member.Base.Api.Models.Services.Index;
using Member.Base.Api.Models.Services.Show;
namespace Member.Base.Api.Controllers.Services
{
  public class ServicesController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Services.Index.Response> IndexAsync(Member.Base.Api.Models.Services.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Services.Index.Request();
          // The doubled "services" is part of the route as written: the group prefix shared with
          // the other services controllers, then the resource, giving
          // /api/unified/services/services.json.
          var uri = "/api/unified/services/services";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Services.Index.Request, Member.Base.Api.Models.Services.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Services.Show.Response> ShowAsync(long id, Member.Base.Api.Models.Services.Show.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Services.Show.Request();
          // For id 3 the route is /api/unified/services/services/3.json.
          var uri = "/api/unified/services/services/" + string.Format("{0}", id);
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Services.Show.Request, Member.Base.Api.Models.Services.Show.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

}}
