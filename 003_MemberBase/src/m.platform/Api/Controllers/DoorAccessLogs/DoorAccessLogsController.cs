/*
 * Lists door access logs with a GET to /api/unified/clubs/door_access_logs.json. The class is
 * declared in the Clubs controllers namespace, so callers import it from there.
 */
using System.Threading.Tasks;
using DoorAccessLogsGet = Member.Base.Api.Models.DoorAccessLogs.Index;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Clubs
{
	public class DoorAccessLogsController : Controller
	{
		public async Task<DoorAccessLogsGet.Response> IndexAsync(DoorAccessLogsGet.Request request = null)
		{
			request = request ?? new DoorAccessLogsGet.Request();

			var path = "/api/unified/clubs/door_access_logs";
            path += ".json";

			return await this.ServiceClient.SendAsync<DoorAccessLogsGet.Request, DoorAccessLogsGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
