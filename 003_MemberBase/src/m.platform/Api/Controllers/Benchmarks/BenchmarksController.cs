/*
 * Benchmark calls over the inherited ServiceClient. Listing with GET and creating with POST share
 * one path, while updating adds the id and uses PUT. Each call replaces a null request with an
 * empty one.
 */
using System.Threading.Tasks;
using BenchmarksGet = Member.Base.Api.Models.Benchmarks.Index;
using BenchmarksPost = Member.Base.Api.Models.Benchmarks.Create;
using BenchmarksPut = Member.Base.Api.Models.Benchmarks.Update;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Benchmarks
{
	public class BenchmarksController : Controller
	{
		public async Task<BenchmarksGet.Response> IndexAsync(BenchmarksGet.Request request = null)
		{
			request = request ?? new BenchmarksGet.Request();

			var path = "/api/unified/benchmarks/benchmarks";
            path += ".json";

			return await this.ServiceClient.SendAsync<BenchmarksGet.Request, BenchmarksGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}

		public async Task<BenchmarksPost.Response> CreateAsync(BenchmarksPost.Request request = null)
		{
			request = request ?? new BenchmarksPost.Request();

			// This is the same path as IndexAsync; only the POST method tells the two apart.
			var path = "/api/unified/benchmarks/benchmarks";
            path += ".json";

			return await this.ServiceClient.SendAsync<BenchmarksPost.Request, BenchmarksPost.Response>(path, System.Net.Http.HttpMethod.Post, request);
		}

		public async Task<BenchmarksPut.Response> UpdateAsync(long id, BenchmarksPut.Request request = null)
		{
			request = request ?? new BenchmarksPut.Request();

			// For example, UpdateAsync(7) sends a PUT to
			// /api/unified/benchmarks/benchmarks/7.json.
			var path = "/api/unified/benchmarks/benchmarks/" + string.Format("{0}", id);
            path += ".json";

			return await this.ServiceClient.SendAsync<BenchmarksPut.Request, BenchmarksPut.Response>(path, System.Net.Http.HttpMethod.Put, request);
		}
	}
}
