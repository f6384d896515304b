/*
 * Lists workout categories with a GET to /api/unified/media/workout_categories.json through the
 * inherited ServiceClient. A null request is replaced by an empty one first.
 */
using System.Threading.Tasks;
using WorkoutCategoriesGet = Member.Base.Api.Models.WorkoutCategories.Index;
using App.Platform.Api;

namespace Member.Base.Api.Controllers.Media
{
	public class WorkoutCategoriesController : Controller
	{
		public async Task<WorkoutCategoriesGet.Response> IndexAsync(WorkoutCategoriesGet.Request request = null)
		{
			request = request ?? new WorkoutCategoriesGet.Request();

			var path = "/api/unified/media/workout_categories";
            path += ".json";

			return await this.ServiceClient.SendAsync<WorkoutCategoriesGet.Request, WorkoutCategoriesGet.Response>(path, System.Net.Http.HttpMethod.Get, request);
		}
	}
}
