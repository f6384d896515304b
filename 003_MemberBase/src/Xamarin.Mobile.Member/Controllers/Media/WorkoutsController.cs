/*
 * Workout calls over the inherited ServiceClient: a list GET, a GET of one workout by id, and a
 * shorthand list call. The shorthand puts full-text and starred filters into a request and reuses
 * the list GET.
 */
using System.Threading.Tasks;
using WorkoutsGet = Member.Base.Api.Models.Workouts.Index;
using WorkoutsShow = Member.Base.Api.Models.Workouts.Show;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Media
{
	public class WorkoutsController : Controller
	{
		public async Task<WorkoutsGet.Response> IndexAsync(WorkoutsGet.Request request = null)
		{
			request = request ?? new WorkoutsGet.Request();

			var path = "/api/unified/media/workouts";
            path += ".json";

			return await this.ServiceClient.SendAsync<WorkoutsGet.Request, WorkoutsGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}

		public async Task<WorkoutsShow.Response> ShowAsync(long id, WorkoutsShow.Request request = null)
		{
			request = request ?? new WorkoutsShow.Request();

			// For id 5, the path becomes /api/unified/media/workouts/5.json.
			var path = "/api/unified/media/workouts/" + string.Format("{0}", id);
            path += ".json";

			return await this.ServiceClient.SendAsync<WorkoutsShow.Request, WorkoutsShow.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}

        /// <summary>
        /// Short hand helper method for index action
        /// </summary>
        public async Task<WorkoutsGet.Response> IndexAsync(
			string fullText = null,
			bool? starred = null)
		{
			// Filters are stored as given, so omitted arguments stay null in the filter hash.
			var request = new WorkoutsGet.Request
			{
				UnifiedFilters = new WorkoutsGet.Request.UnifiedFiltersHash
				{
					Fulltext = fullText,
					Starred = starred,
				}
			};

			// The argument is a WorkoutsGet.Request, so this binds to the request overload rather
			// than recursing.
			return await IndexAsync(request);
		}
	}
}
