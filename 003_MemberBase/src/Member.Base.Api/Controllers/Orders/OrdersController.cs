/*
 * Wraps the order update call: UpdateAsync replaces a missing request with an empty one and sends
 * it as a PUT, through the inherited ServiceClient, to the order path built from the numeric id.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Member.Base.Api.Models.Orders;
using Update = Member.Base.Api.Models.Orders.Update;

namespace Member.Base.Api.Controllers.Orders
{
    public class OrdersController : App.Platform.Api.Controller
    {
        public async Task<Update.Response> UpdateAsync(long id, Update.Request request = null)
        {
            request = request ?? new Update.Request();
            var endpoint = $"/api/unified/orders/orders/{id}.json";
            return await ServiceClient.SendAsync<Update.Request, Update.Response>(endpoint, HttpMethod.Put, request);
        }
    }
}
