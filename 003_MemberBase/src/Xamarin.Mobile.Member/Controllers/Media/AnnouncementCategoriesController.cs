/*
 * Lists announcement categories with a GET to /api/unified/media/announcement_categories.json
 * through the inherited ServiceClient. A null request becomes an empty one before sending.
 */
using System.Threading.Tasks;
using AnnouncementCategoriesGet = Member.Base.Api.Models.AnnouncementCategories.Index;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Media
{
	public class AnnouncementCategoriesController : Controller
	{
		public async Task<AnnouncementCategoriesGet.Response> IndexAsync(AnnouncementCategoriesGet.Request request = null)
		{
			request = request ?? new AnnouncementCategoriesGet.Request();

			var path = "/api/unified/media/announcement_categories";
            path += ".json";

			return await this.ServiceClient.SendAsync<AnnouncementCategoriesGet.Request, AnnouncementCategoriesGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
