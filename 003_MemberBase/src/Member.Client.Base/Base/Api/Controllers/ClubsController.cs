/*
 * Fetches club settings with a GET to /api/unified/clubs/settings.json. It lives under
 * Member.Client.Base but shares the Member.Base.Api.Controllers namespace, and a null request
 * becomes an empty Settings request.
 */
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;

namespace Member.Base.Api.Controllers
{
    public class ClubsController
        : Controller
    {
        public async Task<Models.Clubs.Settings.Response> SettingsAsync (Models.Clubs.Settings.Request request = null)
        {
            request = request ?? new Models.Clubs.Settings.Request ();

            var path = $"/api/unified/clubs/settings";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Clubs.Settings.Request, Models.Clubs.Settings.Response> (path, HttpMethod.Get, request);
        }
    }
}
