/*
 * Lists regions with a GET to /api/unified/clubs/regions.json. It is declared in the Clubs
 * controllers namespace, and a null request becomes an empty one.
 */
using System.Threading.Tasks;
using RegionsGet = Member.Base.Api.Models.Regions.Index;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Clubs
{
	public class RegionsController : Controller
	{
		public async Task<RegionsGet.Response> IndexAsync(RegionsGet.Request request = null)
		{
			request = request ?? new RegionsGet.Request();

			var path = "/api/unified/clubs/regions";
            path += ".json";

			return await this.ServiceClient.SendAsync<RegionsGet.Request, RegionsGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
