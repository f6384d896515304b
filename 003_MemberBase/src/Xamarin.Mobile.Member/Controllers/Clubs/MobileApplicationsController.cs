/*
 * Loads the mobile application settings with a GET. Its Response type is the same one
 * IRuntimeSettingsService holds as AppSettings.
 */
using System.Threading.Tasks;
using MobileApplicationsShow = Member.Base.Api.Models.MobileApplications.Settings;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Clubs
{
	public class MobileApplicationsController : Controller
	{
		public async Task<MobileApplicationsShow.Response> SettingsAsync(MobileApplicationsShow.Request request = null)
		{
			request = request ?? new MobileApplicationsShow.Request();

			var path = "/api/unified/clubs/mobile_applications/settings";
            // The suffix gives /api/unified/clubs/mobile_applications/settings.json.
            path += ".json";

			return await this.ServiceClient.SendAsync<MobileApplicationsShow.Request, MobileApplicationsShow.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
