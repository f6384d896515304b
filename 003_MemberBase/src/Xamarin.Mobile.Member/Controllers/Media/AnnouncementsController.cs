/*
 * Announcement calls over the inherited ServiceClient: a list GET, a GET of a single item by id,
 * and a shorthand list call. The shorthand wraps full-text and starred filters into a request and
 * reuses the list GET.
 */
using System.Threading.Tasks;
using AnnouncementsGet = Member.Base.Api.Models.Announcements.Index;
using AnnouncementsShow = Member.Base.Api.Models.Announcements.Show;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Media
{
	public class AnnouncementsController : Controller
	{
		public async Task<AnnouncementsGet.Response> IndexAsync(AnnouncementsGet.Request request = null)
		{
			request = request ?? new AnnouncementsGet.Request();

			var path = "/api/unified/media/announcements";
            path += ".json";

			return await this.ServiceClient.SendAsync<AnnouncementsGet.Request, AnnouncementsGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}

		public async Task<AnnouncementsShow.Response> ShowAsync(long id, AnnouncementsShow.Request request = null)
		{
			request = request ?? new AnnouncementsShow.Request();

			// For id 42, the path becomes /api/unified/media/announcements/42.json.
			var path = "/api/unified/media/announcements/" + string.Format("{0}", id);
            path += ".json";

			return await this.ServiceClient.SendAsync<AnnouncementsShow.Request, AnnouncementsShow.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}

        /// <summary>
        /// Short hand helper method for index action
        /// </summary>
        public async Task<AnnouncementsGet.Response> IndexAsync(
			string fullText = null,
			bool? starred = null)
		{
			// Both filters are stored as given, so an omitted argument leaves a null value in the
			// filter hash.
			var request = new AnnouncementsGet.Request
			{
				UnifiedFilters = new AnnouncementsGet.Request.UnifiedFiltersHash
				{
					Fulltext = fullText,
					Starred = starred,
				}
			};

			// The argument is typed as a request, so this call binds to the request overload and
			// does not call itself.
			return await IndexAsync(request);
		}
	}
}
