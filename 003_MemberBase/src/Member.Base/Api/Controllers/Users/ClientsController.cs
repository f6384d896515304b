/*
 * Reads client lists under /api/unified/users/clients with GET. LinkedAsync targets the linked
 * sub-path and IndexAsync the collection itself. Both swap a null request for an empty one of
 * their own model type before calling the service client.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;

namespace Member.Base.Api.Controllers.Users
{
    public class ClientsController
        : Controller
    {
        public async Task<Models.Clients.Linked.Response> LinkedAsync (Models.Clients.Linked.Request request = null)
        {
            request = request ?? new Models.Clients.Linked.Request ();

            var path = $"/api/unified/users/clients/linked";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Clients.Linked.Request, Models.Clients.Linked.Response> (path, HttpMethod.Get, request);
        }

        public async Task<Models.Clients.Index.Response> IndexAsync (Models.Clients.Index.Request request = null)
        {
            request = request ?? new Models.Clients.Index.Request ();

            var path = $"/api/unified/users/clients";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Clients.Index.Request, Models.Clients.Index.Response> (path, HttpMethod.Get, request);
        }
    }
}
