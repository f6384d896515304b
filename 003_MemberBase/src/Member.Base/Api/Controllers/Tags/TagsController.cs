/*
 * Lists tags from /api/unified/tags/tags.json with GET. It offers a standard form and a mobile
 * form, and both share the same Index request and response models.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;
using Member.Base.Api.Models.Tags;
using Member.Base.Api.Models.Tags.Index;

namespace Member.Base.Api.Controllers.Tags
{
    public class TagsController
        : Controller
    {
        public async Task<Models.Tags.Index.Response> IndexAsync (Models.Tags.Index.Request request = null)
        {
            request = request ?? new Models.Tags.Index.Request ();

            var path = $"/api/unified/tags/tags";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Tags.Index.Request, Models.Tags.Index.Response> (path, HttpMethod.Get, request);
        }

        public async Task<Models.Tags.Index.Response> IndexMobileAsync(Models.Tags.Index.Request request = null)
        {
            request = request ?? new Models.Tags.Index.Request();

            var path = $"/api/unified/tags/tags";
            // The mobile flag is written into the path as a query string after the extension,
            // giving /api/unified/tags/tags.json?mobile=true. It is not carried on the request
            // model.
            path += ".json?mobile=true";

            return await ServiceClient.SendAsync<Models.Tags.Index.Request, Models.Tags.Index.Response>(path, HttpMethod.Get, request);
        }
    }
}
