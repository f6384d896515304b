/*
 * Loads setting-set data with a GET to /api/unified/users/setting_sets/edit.json. Despite the Edit
 * name the call is a GET, and no method in this class sends changes back.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;
using Member.Base.Api.Models.SettingSets;
using Member.Base.Api.Models.SettingSets.Edit;

namespace Member.Base.Api.Controllers.Users
{
    public class SettingSetsController
        : Controller
    {
        public async Task<Models.SettingSets.Edit.Response> EditAsync(Models.SettingSets.Edit.Request request = null)
        {
            request = request ?? new Models.SettingSets.Edit.Request();

            var path = $"/api/unified/users/setting_sets/edit";
            path += ".json";

            return await ServiceClient.SendAsync<Models.SettingSets.Edit.Request, Models.SettingSets.Edit.Response>(path, HttpMethod.Get, request);
        }

    }
}
