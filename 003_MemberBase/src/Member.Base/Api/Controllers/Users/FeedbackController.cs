/*
 * Submits feedback as a POST to /api/unified/users/feedback.json, a singular path that matches the
 * controller name. A null request is replaced by an empty Create request.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;
using Member.Base.Api.Models.Feedbacks;
using Member.Base.Api.Models.Feedbacks.Create;

namespace Member.Base.Api.Controllers.Users
{
    public class FeedbackController
        : Controller
    {
        public async Task<Models.Feedbacks.Create.Response> CreateAsync (Models.Feedbacks.Create.Request request = null)
        {
            request = request ?? new Models.Feedbacks.Create.Request ();

            var path = $"/api/unified/users/feedback";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Feedbacks.Create.Request, Models.Feedbacks.Create.Response>(path, HttpMethod.Post, request);
        }
    }
}
