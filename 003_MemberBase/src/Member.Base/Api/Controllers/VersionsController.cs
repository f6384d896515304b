/*
 * Runs the version check with a GET to /api/unified/versions/check.json, passing an empty Check
 * request when none is supplied.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

namespace Member.Base.Api.Controllers
{
	public class VersionsController
		: Controller
	{
		public async Task<Models.Versions.Check.Response> CheckAsync(Models.Versions.Check.Request request = null)
		{
			request = request ?? new Models.Versions.Check.Request();

			var path = $"/api/unified/versions/check";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Versions.Check.Request, Models.Versions.Check.Response>(path, HttpMethod.Get, request);
		}
	}
}
