/*
 * Norm set calls: a GET of all sets and a GET of one set by id. Each call replaces a null request
 * with an empty one before sending.
 */
using System.Threading.Tasks;
using SetsGet = Member.Base.Api.Models.NormSets.Index;
using SetsShow = Member.Base.Api.Models.NormSets.Show;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Norms
{
	public class SetsController : Controller
	{
		public async Task<SetsGet.Response> IndexAsync(SetsGet.Request request = null)
		{
			request = request ?? new SetsGet.Request();

			var path = "/api/unified/norms/sets";
            path += ".json";

			return await this.ServiceClient.SendAsync<SetsGet.Request, SetsGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}

		public async Task<SetsShow.Response> ShowAsync(long id, SetsShow.Request request = null)
		{
			request = request ?? new SetsShow.Request();

			// For id 3, the path is /api/unified/norms/sets/3.json.
			var path = "/api/unified/norms/sets/" + string.Format("{0}", id);
            path += ".json";

			return await this.ServiceClient.SendAsync<SetsShow.Request, SetsShow.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
