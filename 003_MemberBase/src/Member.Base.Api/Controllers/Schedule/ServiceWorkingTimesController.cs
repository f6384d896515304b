/*
 * Exposes two read-only queries for service working times, each sent as a GET through the
 * inherited ServiceClient: LookupAsync targets the lookup endpoint and IndexAsync the collection
 * endpoint.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Lookup = Member.Base.Api.Models.ServiceWorkingTimes.Lookup;
using Index = Member.Base.Api.Models.ServiceWorkingTimes.Index;

namespace Member.Base.Api.Controllers.Schedule
{
    public class ServiceWorkingTimesController : App.Platform.Api.Controller
    {
        public async Task<Lookup.Response> LookupAsync(Lookup.Request request = null)
        {
            // A missing request becomes an empty one, so SendAsync always gets a request object;
            // IndexAsync does the same.
            request = request ?? new Lookup.Request();
            var endpoint = "/api/unified/schedule/service_working_times/lookup.json";
            return await ServiceClient.SendAsync<Lookup.Request, Lookup.Response>(endpoint, HttpMethod.Get, request);
        }

        public async Task<Index.Response> IndexAsync(Index.Request request = null)
        {
            request = request ?? new Index.Request();
            var endpoint = "/api/unified/schedule/service_working_times.json";
            return await ServiceClient.SendAsync<Index.Request, Index.Response>(endpoint, HttpMethod.Get, request);
        }
    }
}
