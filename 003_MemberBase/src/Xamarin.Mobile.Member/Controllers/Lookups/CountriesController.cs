/*
 * Lists countries with a GET to /api/unified/lookups/countries.json through the inherited
 * ServiceClient. An empty request is sent when none is given.
 */
using System.Threading.Tasks;
using CountriesGet = Member.Base.Api.Models.Countries.Index;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Lookups
{
	public class CountriesController : Controller
	{
		public async Task<CountriesGet.Response> IndexAsync(CountriesGet.Request request = null)
		{
			request = request ?? new CountriesGet.Request();

			var path = "/api/unified/lookups/countries";
            path += ".json";

			return await this.ServiceClient.SendAsync<CountriesGet.Request, CountriesGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
