/*
 * Lists groups with a GET to /api/unified/users/groups.json, sending an empty Index request when
 * none is given.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

namespace Member.Base.Api.Controllers.Users
{
    public class GroupsController
        : Controller
    {
        public async Task<Models.Groups.Index.Response> IndexAsync(Models.Groups.Index.Request request = null)
        {
            request = request ?? new Models.Groups.Index.Request();

            var path = $"/api/unified/users/groups";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Groups.Index.Request, Models.Groups.Index.Response>(path, HttpMethod.Get, request);
        }
    }
}
