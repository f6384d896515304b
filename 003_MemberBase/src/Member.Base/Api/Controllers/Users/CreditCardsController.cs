/*
 * Updates the credit card with a PUT to /api/unified/users/credit_cards.json. The path carries no
 * id, so the request model is the only per-call input.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;

namespace Member.Base.Api.Controllers.Users
{
    public class CreditCardsController
        : Controller
    {
        public async Task<Models.CreditCards.Update.Response> UpdateAsync(Models.CreditCards.Update.Request request = null)
        {
            request = request ?? new Models.CreditCards.Update.Request();

            var path = $"/api/unified/users/credit_cards";
            path += ".json";

            return await ServiceClient.SendAsync<Models.CreditCards.Update.Request, Models.CreditCards.Update.Response>(path, HttpMethod.Put, request);
        }
    }
}
