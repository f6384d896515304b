/*
 * Lists trainers and fetches one trainer by id under /api/unified/users/trainers. Both calls use
 * GET and replace a null request with an empty one.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;
using Member.Base.Api.Models.Trainers;
using Member.Base.Api.Models.Trainers.Index;
using Member.Base.Api.Models.Trainers.Show;

namespace Member.Base.Api.Controllers.Users
{
    public class TrainersController
        : Controller
    {
        public async Task<Models.Trainers.Index.Response> IndexAsync (Models.Trainers.Index.Request request = null)
        {
            request = request ?? new Models.Trainers.Index.Request ();

            var path = $"/api/unified/users/trainers";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Trainers.Index.Request, Models.Trainers.Index.Response> (path, HttpMethod.Get, request);
        }

        public async Task<Models.Trainers.Show.Response> ShowAsync (long id, Models.Trainers.Show.Request request = null)
        {
            request = request ?? new Models.Trainers.Show.Request ();

            // The id is interpolated into the path, so ShowAsync(7) requests
            // /api/unified/users/trainers/7.json, and the Show request model is passed alongside
            // it.
            var path = $"/api/unified/users/trainers/{id}";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Trainers.Show.Request, Models.Trainers.Show.Response> (path, HttpMethod.Get, request);
        }
    }
}
