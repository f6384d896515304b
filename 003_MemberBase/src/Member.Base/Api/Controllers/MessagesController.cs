/*
 * Posts a new message to /api/unified/messages.json using the Communications.Create request and
 * response models rather than types named after messages. A null input is replaced by an empty
 * request.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

namespace Member.Base.Api.Controllers
{
    public class MessagesController
        : Controller
    {
        public async Task<Models.Communications.Create.Response> CreateAsync(Models.Communications.Create.Request request = null)
        {
            request = request ?? new Models.Communications.Create.Request();

            var path = $"/api/unified/messages";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Communications.Create.Request, Models.Communications.Create.Response>(path, HttpMethod.Post, request);
        }
    }
}
