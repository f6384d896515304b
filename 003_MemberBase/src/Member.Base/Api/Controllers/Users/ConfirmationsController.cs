/*
 * Covers confirmations under /api/unified/users/confirmations, and both calls are GETs with typed
 * models. A null argument becomes an empty request before the service client is called.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;

namespace Member.Base.Api.Controllers.Users
{
    public class ConfirmationsController
        : Controller
    {
        public async Task<Models.Confirmations.Confirm.Response> ConfirmAsync (Models.Confirmations.Confirm.Request request = null)
        {
            request = request ?? new Models.Confirmations.Confirm.Request ();

            // Confirm uses GET, like the listing call below. The verb and the confirm sub-path
            // together select the endpoint, so they must be changed together.
            var path = $"/api/unified/users/confirmations/confirm";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Confirmations.Confirm.Request, Models.Confirmations.Confirm.Response> (path, HttpMethod.Get, request);
        }

        public async Task<Models.Confirmations.Index.Response> IndexAsync (Models.Confirmations.Index.Request request = null)
        {
            request = request ?? new Models.Confirmations.Index.Request ();

            var path = $"/api/unified/users/confirmations";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Confirmations.Index.Request, Models.Confirmations.Index.Response> (path, HttpMethod.Get, request);
        }
    }
}
