/*
 * Reaches the client service packages routes: a list GET and a single-package GET, plus two PUTs
 * that pause or unpause installments on one package. Every method replaces a null request with a
 * new empty one, builds the route from the fixed prefix and, where given, the package id, appends
 * ".json", and returns the typed response the service client yields. The methods share no state
 * and need no call order.
 */
using System;
using Member.Base.Api.Models.ClientServicePackages.PauseInstallments;
using Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments;
using Member.Base.Api.Models.ClientServicePackages.Index;
using Member.Base.Api.Models.ClientServicePackages.Show;
namespace Member.Base.Api.Controllers.Services
{
  public class ClientServicePackagesController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ClientServicePackages.PauseInstallments.Response> PauseInstallmentsAsync(long id, Member.Base.Api.Models.ClientServicePackages.PauseInstallments.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ClientServicePackages.PauseInstallments.Request();
          // The id is formatted into the path, so id 42 gives
          // /api/unified/services/client_service_packages/42/pause_installments.json, sent with
          // PUT.
          var uri = "/api/unified/services/client_service_packages/" + string.Format("{0}", id) + "/pause_installments";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ClientServicePackages.PauseInstallments.Request, Member.Base.Api.Models.ClientServicePackages.PauseInstallments.Response>(uri, System.Net.Http.HttpMethod.Put, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments.Response> UnpauseInstallmentsAsync(long id, Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments.Request();
          // Same shape as the pause route with a different last segment; for id 42 the PUT goes to
          // .../client_service_packages/42/unpause_installments.json.
          var uri = "/api/unified/services/client_service_packages/" + string.Format("{0}", id) + "/unpause_installments";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments.Request, Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments.Response>(uri, System.Net.Http.HttpMethod.Put, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ClientServicePackages.Index.Response> IndexAsync(Member.Base.Api.Models.ClientServicePackages.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ClientServicePackages.Index.Request();
          // No id in the path; any filtering travels in the request object handed to SendAsync
          // with GET.
          var uri = "/api/unified/services/client_service_packages";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ClientServicePackages.Index.Request, Member.Base.Api.Models.ClientServicePackages.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.ClientServicePackages.Show.Response> ShowAsync(long id, Member.Base.Api.Models.ClientServicePackages.Show.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.ClientServicePackages.Show.Request();
          // Only the id is appended, so id 42 gives
          // /api/unified/services/client_service_packages/42.json.
          var uri = "/api/unified/services/client_service_packages/" + string.Format("{0}", id);
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.ClientServicePackages.Show.Request, Member.Base.Api.Models.ClientServicePackages.Show.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

}}
