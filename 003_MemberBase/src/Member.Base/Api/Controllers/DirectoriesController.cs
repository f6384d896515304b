/*
 * Wraps the directory listing and single-directory endpoints. Each method swaps a null request for
 * an empty one, builds a ".json" path and awaits the shared service client's typed GET.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

namespace Member.Base.Api.Controllers
{
	public class DirectoriesController
		: Controller
	{
		public async Task<Models.Directories.Index.Response> IndexAsync (Models.Directories.Index.Request request = null)
		{
			request = request ?? new Models.Directories.Index.Request ();

			var path = $"/api/unified/directories";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Directories.Index.Request, Models.Directories.Index.Response> (path, HttpMethod.Get, request);
		}

		public async Task<Models.Directories.Show.Response> ShowAsync(long id, Models.Directories.Show.Request request = null)
		{
			request = request ?? new Models.Directories.Show.Request();

			// The id is formatted straight into the path, so ShowAsync(12) requests
			// /api/unified/directories/12.json while the request model is passed alongside it.
			var path = $"/api/unified/directories/{id}";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Directories.Show.Request, Models.Directories.Show.Response>(path, HttpMethod.Get, request);
		}
	}
}
