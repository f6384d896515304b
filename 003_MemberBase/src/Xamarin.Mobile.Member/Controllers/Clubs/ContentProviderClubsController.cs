/*
 * Looks up content-provider clubs by sending a GET to the lookup JSON path through the inherited
 * ServiceClient.
 */
using System.Threading.Tasks;
using ContentProviderClubsGet = Member.Base.Api.Models.ContentProviderClubs.Lookup;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Clubs
{
	public class ContentProviderClubsController : Controller
	{
		public async Task<ContentProviderClubsGet.Response> LookupAsync(ContentProviderClubsGet.Request request = null)
		{
			// A null request is replaced by an empty one, so SendAsync never receives null from
			// this method.
			request = request ?? new ContentProviderClubsGet.Request();

			var path = "/api/unified/clubs/content_provider_clubs/lookup";
            path += ".json";

			return await this.ServiceClient.SendAsync<ContentProviderClubsGet.Request, ContentProviderClubsGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
