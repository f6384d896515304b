// Stands in for the club's member server: the shop's catalogue, orders and their payments, the card on file and the member's transactions.
// Every payment is answered unpaid (declined): only a test's own call to Billing.MarkPaid makes an order paid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MemberApi
{
	public sealed partial class Api
	{
		private const string CategoryStar = "Heritage::Shop::ContentProviderCategory";
		private const string ProductStar = "Heritage::Shop::ContentProviderProduct";

		/// <summary>The product kinds an order line may name, and the collection each is kept in.</summary>
		private static readonly Dictionary<string, string> Sold = new Dictionary<string, string>
		{
			["content_provider_product"] = "content_provider_products",
			["service_package"] = "service_packages",
		};

		private readonly Resource categories = new Resource { Path = "shop/products/content_provider_categories", Collection = "content_provider_categories", ListKey = "data", Starrable = CategoryStar };

		partial void AddShopRoutes()
		{
			Route("GET", categories.Path, ShopCategories);
			Serve("shop/products/content_provider_products", "content_provider_products", "content_provider_products", "content_provider_product", starrable: ProductStar);
			Route("POST", "shop/shop/purchase", Purchase);
			Route("POST", "shop/shop/subscribe", Subscribe);
			Route("POST", "shop/payments/stripe/checkout", call => Pay(call, "stripe", call.Input["stripe"] as JsonObject));
			Route("POST", "shop/payments/stripe/confirm", call => Pay(call, "stripe", call.Input["stripe"] as JsonObject));
			Route("POST", "shop/payments/gocardless/subscribe", call => Pay(call, "gocardless", call.Input["gocardless"] as JsonObject));
			Route("POST", "shop/payments/apple/checkout", call => Pay(call, "apple", call.Input));
			Route("POST", "shop/payments/google/checkout", call => Pay(call, "google", call.Input));
			Route("PUT", "users/credit_cards", UpdateCreditCard);
			Serve("transactions/money", "transactions", "data", owned: true);
		}

		/// <summary>The categories of a product type, each with the number of products on sale in it.</summary>
		private Answer ShopCategories(Call call)
		{
			var answer = Index(call, categories);

			foreach (var category in ((JsonArray)answer.Body["data"]).OfType<JsonObject>())
			{
				category["products_count"] = store.Records("content_provider_products").Count(product => !Store.Flag(product, "inactive")
					&& (product["category_ids"] as JsonArray)?.Any(id => Store.Wire(id) == Store.Wire(category["id"])) == true);
			}

			return answer;
		}

		/// <summary>An order of the products in the cart (one line each), for the member or one of their linked clients; it waits for its payment.</summary>
		private Answer Purchase(Call call)
		{
			var errors = new List<JsonObject>();
			var lines = new List<JsonObject>();
			var targetId = Store.Number(call.Input, "target_user_id") ?? Store.Id(call.Member);
			var locationId = Store.Number(call.Input, "location_id");

			foreach (var purchase in (call.Input["purchases"] as JsonArray)?.OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
			{
				var type = Store.Text(purchase, "product_type");
				var product = SoldProduct(type, Store.Number(purchase, "product_id"));
				var quantity = Store.Number(purchase, "quantity") ?? 1;

				if (product == null)
				{
					errors.Add(Error("product_id", "invalid"));
				}
				else if (quantity < 1)
				{
					errors.Add(Error("quantity", "numericality"));
				}
				else
				{
					lines.Add(Line(type, product, quantity));
				}
			}

			if (lines.Count == 0 && errors.Count == 0)
			{
				errors.Add(Error("purchases", "presence"));
			}

			if (!CanSee(call, targetId))
			{
				errors.Add(Error("target_user_id", "invalid"));
			}

			if (locationId != null && store.Find("locations", locationId.Value) == null)
			{
				errors.Add(Error("location_id", "invalid"));
			}

			if (errors.Count > 0)
			{
				return Refuse(422, errors.ToArray());
			}

			var order = NewOrder(call, lines, targetId, false);

			order["location_id"] = locationId;
			return Ok(new JsonObject { ["payment_intent"] = Intent(call, order) });
		}

		/// <summary>An order of a subscription to a service package that is sold by subscription.</summary>
		private Answer Subscribe(Call call)
		{
			var package = SoldProduct("service_package", Store.Number(call.Input, "service_package_id"));

			if (package == null || !Store.Flag(package, "subscribable"))
			{
				return Refuse(422, Error("service_package_id", "invalid"));
			}

			var order = NewOrder(call, new List<JsonObject> { Line("service_package", package, 1) }, Store.Id(call.Member), true);

			return Ok(new JsonObject { ["payment_intent"] = Intent(call, order) });
		}

		/// <summary>
		/// Pays one of the member's orders by a payment method. The method's own details are checked (a card the member
		/// may use, a mandate of theirs, a store receipt); the order is then answered paid only when it is, and
		/// otherwise declined, as a bank declines a charge.
		/// </summary>
		private Answer Pay(Call call, string method, JsonObject payment)
		{
			var order = store.Records("orders").FirstOrDefault(candidate => Store.Id(candidate) == Store.Number(payment, "order_id") && Store.Number(candidate, "user_id") == Store.Id(call.Member));

			if (order == null)
			{
				return NotFound("order_id");
			}

			var card = call.Member["credit_card"] as JsonObject;
			var token = Store.Text(payment, "payment_method_token", "payment_intent_token");
			JsonObject refused = null;

			if (method == "stripe" && Store.Number(payment, "credit_card_id") is long cardId && cardId != Store.Id(card))
			{
				refused = Error("credit_card_id", "invalid");
			}
			else if (method == "stripe" && Store.Number(payment, "credit_card_id") == null && !(token != null && (CardOf(token) != null || token == Store.Text(order, "payment_intent_token"))))
			{
				refused = Error("payment_method_token", "invalid");
			}
			else if (method == "gocardless" && !store.Records("gocardless_mandates").Any(mandate => Store.Number(mandate, "user_id") == Store.Id(call.Member) && Store.Text(mandate, "mandate_id") == Store.Text(payment, "mandate_id")))
			{
				refused = Error("mandate_id", "invalid");
			}
			else if ((method == "apple" || method == "google") && string.IsNullOrEmpty(Store.Text(payment, "receipt")))
			{
				refused = Error("receipt", "presence");
			}

			if (refused != null)
			{
				return new Answer(422, new JsonObject { ["order"] = Purchased(order), ["errors"] = Errors(new[] { refused }) });
			}

			order["payment_method"] = method;
			order["attempts"] = (Store.Number(order, "attempts") ?? 0) + 1;

			if (!Store.Flag(order, "paid"))
			{
				return new Answer(422, new JsonObject { ["order"] = Purchased(order), ["errors"] = Errors(new[] { Error("base", "failed") }) });
			}

			return Ok(new JsonObject { ["order"] = Purchased(order), ["errors"] = new JsonArray() });
		}

		/// <summary>Keeps the card a payment method token names as the member's card on file.</summary>
		private Answer UpdateCreditCard(Call call)
		{
			var card = CardOf(Store.Text(call.Input["stripe"] as JsonObject, "token"));

			if (card == null)
			{
				return Refuse(422, Error("token", "invalid"));
			}

			card["id"] = (Store.Number(call.Member["credit_card"] as JsonObject, "id") ?? Store.Id(call.Member) * 1000) + 1;
			call.Member["credit_card"] = card;
			return Ok(new JsonObject { ["credit_card"] = card.DeepClone(), ["errors"] = new JsonArray() });
		}

		/// <summary>The member's direct debit mandates, as the profile lists them.</summary>
		private JsonArray MandatesOf(JsonObject member)
		{
			return new JsonArray(store.Records("gocardless_mandates").Where(mandate => Store.Number(mandate, "user_id") == Store.Id(member))
				.Select(mandate => (JsonNode)new JsonObject { ["id"] = Store.Text(mandate, "mandate_id"), ["title"] = Store.Text(mandate, "title") }).ToArray());
		}

		/// <summary>The address fields a billing or shipping address cannot be saved without, when they are sent blank.</summary>
		private List<JsonObject> AddressErrors(JsonObject user)
		{
			var errors = new List<JsonObject>();

			foreach (var address in new[] { user, user["shipping_address"] as JsonObject }.Where(address => address != null))
			{
				errors.AddRange(new[] { "address_1", "town", "postcode" }
					.Where(field => address.ContainsKey(field) && string.IsNullOrWhiteSpace(Store.Text(address, field)))
					.Select(field => Error(field, "presence")));

				if (Store.Number(address, "country_id") is long countryId && store.Find("countries", countryId) == null)
				{
					errors.Add(Error("country_id", "invalid"));
				}
			}

			return errors;
		}

		/// <summary>The card a payment method token from the card processor names (<c>pm_brand_last4_…</c>), as <c>{ title }</c>, or null.</summary>
		private static JsonObject CardOf(string token)
		{
			var match = Regex.Match(token ?? string.Empty, "^pm_([a-z]+)_([0-9]{4})_[0-9a-f]+$");

			return match.Success
				? new JsonObject { ["title"] = char.ToUpperInvariant(match.Groups[1].Value[0]) + match.Groups[1].Value.Substring(1) + " " + match.Groups[2].Value }
				: null;
		}

		private JsonObject SoldProduct(string type, long? id)
		{
			var product = type != null && Sold.TryGetValue(type, out var collection) && id != null ? store.Find(collection, id.Value) : null;

			return product == null || Store.Flag(product, "inactive") ? null : product;
		}

		private static JsonObject Line(string type, JsonObject product, long quantity)
		{
			return new JsonObject
			{
				["product_type"] = type,
				["product_id"] = Store.Id(product),
				["name"] = Store.Text(product, "name"),
				["quantity"] = quantity,
				["price"] = product["price"]?.DeepClone(),
				["shipping_fee"] = product["shipping_fee"]?.DeepClone(),
			};
		}

		private JsonObject NewOrder(Call call, List<JsonObject> lines, long? targetId, bool subscription)
		{
			var total = lines.Sum(line => ((Store.Number(line["price"] as JsonObject, "amount") ?? 0) + (Store.Number(line["shipping_fee"] as JsonObject, "amount") ?? 0)) * (Store.Number(line, "quantity") ?? 1));

			return store.Add("orders", new JsonObject
			{
				["user_id"] = Store.Id(call.Member),
				["target_user_id"] = targetId,
				["subscription"] = subscription,
				["lines"] = new JsonArray(lines.Select(line => (JsonNode)line).ToArray()),
				["total"] = new JsonObject { ["amount"] = total, ["currency_code"] = Store.Text(lines[0]["price"] as JsonObject, "currency_code") },
				["created_at"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"),
				["paid"] = false,
				["payment_intent_token"] = "pi_" + NewToken(),
			});
		}

		/// <summary>How an order can be paid: the club's payment methods (for a subscription, those that take repeated payments).</summary>
		private JsonObject Intent(Call call, JsonObject order)
		{
			var layouts = store.Records("payment_layouts")
				.Where(layout => Store.Number(layout, "club_id") == null || Store.Number(layout, "club_id") == Store.Id(call.Club))
				.Where(layout => !Store.Flag(order, "subscription") || Store.Flag(layout, "subscribable"))
				.Select(layout => (JsonNode)new JsonObject
				{
					["flow"] = Store.Text(layout, "flow"),
					["valid"] = Store.Flag(layout, "valid"),
					["tos"] = Store.Text(layout, "tos"),
					["redirect_url"] = Store.Text(layout, "redirect_url") is string url
						? $"{url}?order_id={Store.Id(order)}&success_url={Uri.EscapeDataString(Store.Text(call.Input, "success_url") ?? string.Empty)}&failure_url={Uri.EscapeDataString(Store.Text(call.Input, "failure_url") ?? string.Empty)}"
						: null,
				});

			return new JsonObject { ["order_id"] = Store.Id(order), ["flow"] = "api", ["payment_layouts"] = new JsonArray(layouts.ToArray()) };
		}

		private static JsonObject Purchased(JsonObject order)
		{
			return new JsonObject
			{
				["id"] = Store.Id(order),
				["completed"] = Store.Flag(order, "paid"),
				["workouts"] = new JsonArray(),
				["announcements"] = new JsonArray(),
				["client_service_packages"] = new JsonArray(),
			};
		}
	}

	/// <summary>What a payment provider tells the club's server; tests call it to reach the app's paid path.</summary>
	public static class Billing
	{
		/// <summary>Marks an order paid, with a transaction for each of its lines in the member's history.</summary>
		public static void MarkPaid(Store store, long orderId)
		{
			lock (store.Sync)
			{
				var order = store.Find("orders", orderId) ?? throw new ArgumentException($"There is no order {orderId}.", nameof(orderId));
				var paidAt = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");

				order["paid"] = true;

				foreach (var line in (order["lines"] as JsonArray).OfType<JsonObject>())
				{
					var price = line["price"] as JsonObject;
					var transaction = store.Add("transactions", new JsonObject
					{
						["user_id"] = Store.Number(order, "user_id"),
						["created_at"] = paidAt,
						["paid_at"] = paidAt,
						["quantity"] = Store.Number(line, "quantity"),
						["product_name"] = Store.Text(line, "name"),
						["payee"] = Store.Text(store.Records("clubs").FirstOrDefault(), "name"),
						["income"] = false,
						["total"] = new JsonObject { ["amount"] = -(Store.Number(price, "amount") ?? 0) * (Store.Number(line, "quantity") ?? 1), ["currency_code"] = Store.Text(price, "currency_code") },
						["payment_id"] = orderId,
					});

					transaction["receipt_url"] = $"https://billing.example/invoices/{Store.Id(transaction)}.pdf";
				}
			}
		}
	}
}
