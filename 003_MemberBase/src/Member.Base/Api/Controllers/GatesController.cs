/*
 * Sends a gate unlock as a POST to /api/unified/gates/unlock.json. A null argument becomes an
 * empty Unlock request, so the service client is always handed a request object.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;

namespace Member.Base.Api.Controllers
{
    public class GatesController
        : Controller
    {
        public async Task<Models.Gates.Unlock.Response> UnlockAsync (Models.Gates.Unlock.Request request = null)
        {
            request = request ?? new Models.Gates.Unlock.Request ();

            var path = $"/api/unified/gates/unlock";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Gates.Unlock.Request, Models.Gates.Unlock.Response> (path, HttpMethod.Post, request);
        }
    }
}
