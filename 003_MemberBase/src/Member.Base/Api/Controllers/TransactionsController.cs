/*
 * Fetches money transaction data with a GET to /api/unified/transactions/money.json, passing an
 * empty Money request when the caller supplies none.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;

namespace Member.Base.Api.Controllers
{
	public class TransactionsController
		: Controller
	{
		public async Task<Models.Transactions.Money.Response> MoneyAsync (Models.Transactions.Money.Request request = null)
		{
			request = request ?? new Models.Transactions.Money.Request ();

			var path = $"/api/unified/transactions/money";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Transactions.Money.Request, Models.Transactions.Money.Response> (path, HttpMethod.Get, request);
		}
	}
}
