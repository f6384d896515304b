/*
 * Reads feed items with a GET to /api/unified/feed/items.json. A null request from the caller is
 * replaced by a default one.
 */
using System.Threading.Tasks;
using ItemsGet = Member.Base.Api.Models.FeedItems.Index;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Feed
{
	public class ItemsController : Controller
	{
		public async Task<ItemsGet.Response> IndexAsync(ItemsGet.Request request = null)
		{
			request = request ?? new ItemsGet.Request();

			var path = "/api/unified/feed/items";
            path += ".json";

			return await this.ServiceClient.SendAsync<ItemsGet.Request, ItemsGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
