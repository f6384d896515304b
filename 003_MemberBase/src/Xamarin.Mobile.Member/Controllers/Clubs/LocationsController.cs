/*
 * Lists club locations with a GET to /api/unified/clubs/locations.json through the inherited
 * ServiceClient. When the caller passes no request, an empty one is sent.
 */
using System.Threading.Tasks;
using LocationsGet = Member.Base.Api.Models.Locations.Index;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Clubs
{
	public class LocationsController : Controller
	{
		public async Task<LocationsGet.Response> IndexAsync(LocationsGet.Request request = null)
		{
			request = request ?? new LocationsGet.Request();

			var path = "/api/unified/clubs/locations";
            path += ".json";

			return await this.ServiceClient.SendAsync<LocationsGet.Request, LocationsGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
