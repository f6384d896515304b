using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using AndroidHost;
using App.Platform.Api;
using App.Platform.Forms.Pages.Documents;
using App.Platform.IAP;
using App.Platform.Ioc;
using Member.Base;
using Member.Base.Api;
using Member.Base.Api.Controllers.Shop;
using Member.Base.Pages.Payment;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Shop;
using MemberApi;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static Tests.Jobs.HomeJobsTests;

namespace Tests.Jobs
{
	/// <summary>
	/// Shop, checkout, billing and payment flows. Every payment method except a prepaid order is
	/// expected to leave the order unpaid.
	/// </summary>
	public class ShopJobsTests
	{
		/// <summary>
		/// Resolved on each use, so expected texts always match the app's current localization.
		/// </summary>
		static Localization Texts => Resolver.Resolve<Localization>();

		/// <summary>
		/// Takes any node, so array items and nested fields can be passed in as they are.
		/// </summary>
		static string Text(JsonNode node, string field) => Store.Text(node as JsonObject, field);

		static bool HasSheet(Phone phone) => phone.Dialogs.OfType<ActionSheetArguments>().Any();

		// Signed in with an empty cart (the shop keeps its cart while the app runs), the menu's Shop > Merchandise, then a category's products.
		static Phone AtCategories(RunningServer server)
		{
			var phone = HomeJobsTests.SignedIn(server);
			// The cart is static and shared by every test in the run, so it is cleared first, on
			// the main thread where the pages observe it.
			phone.OnMain(() => BaseShopPage.ShopIntent.Goods.Clear());
			phone.OpenMenu();
			phone.Tap("shop_id");
			phone.Tap("merchandise_id");
			// A category name is also awaited, so the list has loaded and not just the page.
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopCategoriesPage && phone.Find("APPAREL") != null));
			return phone;
		}

		static void OpenCategory(Phone phone, string category)
		{
			phone.Tap(category);
			// "Price" appears only once products are listed.
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductsPage && phone.Find("Price") != null));
		}

		static Phone AtProducts(RunningServer server)
		{
			var phone = AtCategories(server);
			OpenCategory(phone, "APPAREL");
			return phone;
		}

		static void AddToCart(Phone phone, params string[] products)
		{
			foreach (var product in products)
			{
				phone.Tap(product);
				Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductDetailPage));
				phone.Tap("AddToCart");
				Assert.True(phone.WaitForText(Texts.ShopProductDetailPage.AddedToCart));
				phone.Back();
				// Waits for the list before the next product is tapped.
				Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductsPage));
			}
		}

		// The cart, the billing and the shipping address pages, then the checkout page with its totals.
		static void CheckOut(Phone phone, string total)
		{
			phone.Tap("CartButton");
			Assert.True(phone.WaitFor(() => phone.TopPage is CartPage));
			phone.Tap("ProceedToPurchaseButton");
			// Billing and shipping use the same page type and are told apart only by their titles.
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopSelectBillingAddressPage && phone.TopPage.Title == Texts.SettingsEditBillingAddressPage.BillingTitle));
			phone.Tap(Texts.CartPage.ProceedAndPurchase);
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopSelectBillingAddressPage && phone.TopPage.Title == Texts.SettingsEditBillingAddressPage.ShippingTitle));
			phone.Tap(Texts.CartPage.ProceedAndPurchase);
			// The total is awaited on the final page, so a wrong cart fails here.
			Assert.True(phone.WaitFor(() => phone.TopPage is FinalCartPage && phone.Find(total) != null));
		}

		static void Buy(Phone phone, string method)
		{
			phone.Tap("BuyButton");
			Assert.True(phone.WaitFor(() => HasSheet(phone)));
			phone.Answer(method);
		}

		static void TypeCard(Phone phone, string number, string month = "12", string year = "30", string cvc = "123")
		{
			// Typed as four groups of four: "4242424242424242" becomes "4242" four times. A number
			// shorter than 16 characters makes Substring throw.
			for (var part = 0; part < 4; part++)
				phone.Type("Card Number Part " + (part + 1), number.Substring(part * 4, 4));
			phone.Type("Card Expiration Month", month);
			phone.Type("Card Expiration Year", year);
			phone.Type("Card CVC", cvc);
		}

		// Two products, checked out with the member's addresses, paid by a new card.
		static Phone AtCardPayment(RunningServer server)
		{
			var phone = AtProducts(server);
			AddToCart(phone, "CLUB T-SHIRT", "TRAINING HOODIE");
			// The total adds up as 21.50 for the T-shirt plus 39.50 for the hoodie, which is
			// 61.00.
			CheckOut(phone, "£61.00");
			Assert.NotNull(phone.Find("£53.00"));
			Assert.True(phone.WaitForText("12 Park Road"));
			Buy(phone, Texts.PayByCreditCard);
			Assert.True(phone.WaitFor(() => phone.TopPage is CreditCardPage));
			TypeCard(phone, "4242424242424242");
			return phone;
		}

		[Fact]
		public void BrowseToAProductAndStarIt()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtCategories(server);
			phone.OnMain(() =>
			{
				// Climbs from the label to the cell view that holds its star. A label outside one
				// leaves item null, and reading Parent then throws.
				var item = (Element)phone.Find("EQUIPMENT");
				while (!(item is Member.Base.Cells.ShopCategoryCell.ShopItemView))
					item = item.Parent;
				((Member.Base.Cells.ShopCategoryCell.ShopItemView)item).StarButton.SendClicked();
			});
			OpenCategory(phone, "EQUIPMENT");

			Assert.NotNull(phone.Find("SKIPPING ROPE"));
			phone.Tap("KETTLEBELL 12 KG");
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductDetailPage));
			Assert.True(phone.WaitForText("A cast iron kettlebell for training at home."));
			Assert.NotNull(phone.Find("£42.00"));
			phone.Tap("Empty Toolbar Star Button");

			// Ids are compared as text, because Text returns strings.
			Assert.True(phone.WaitFor(() => Records(server, "stars").Any(star => Text(star, "starrable_type") == "Heritage::Shop::ContentProviderProduct" && Text(star, "starrable_id") == "5")));
			Assert.Contains(Records(server, "stars"), star => Text(star, "starrable_type") == "Heritage::Shop::ContentProviderCategory" && Text(star, "starrable_id") == "2");
			Assert.Equal(new[] { "ShopCategoriesPage", "ShopProductsPage", "ShopProductDetailPage" }, Stack(phone));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void CheckingOutTwoProductsOrdersThemAndTheCardIsAnsweredUnpaid()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtCardPayment(server);

			phone.Tap("Buy");

			Assert.True(phone.WaitFor(() => Records(server, "orders").Any(order => Text(order, "attempts") == "1")));
			// Lets the page finish handling the reply before state is read.
			phone.Settle();
			var order = Records(server, "orders").Single();
			Assert.Equal(new[] { "Club T-shirt", "Training hoodie" }, ((JsonArray)order["lines"]).Select(line => Text(line, "name")));
			// The amount is in pence: £61.00 is 6100.
			Assert.Equal("6100", Text(order["total"], "amount"));
			Assert.Equal("stripe", Text(order, "payment_method"));
			Assert.Equal("false", Text(order, "paid"));
			Assert.Null(Store.Text(Records(server, "members")[0], "credit_card"));
			Assert.Equal(3, Records(server, "transactions").Length);
			Assert.IsType<CreditCardPage>(phone.TopPage);
			Assert.Empty(phone.Dialogs);
			// An unpaid order leaves both goods in the cart.
			Assert.Equal(2, phone.OnMain(() => BaseShopPage.ShopIntent.Goods.Count));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AnOrderThePaymentProviderMarksPaidCompletesTheCheckout()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtCardPayment(server);
			var orderId = long.Parse(phone.OnMain(() => ((CreditCardPage)phone.TopPage).PaymentIntent.OrderId.ToString()));

			// The order is marked paid in the store before Buy, so the app's check finds it paid.
			Billing.MarkPaid(server.Store, orderId);
			phone.Tap("Buy");

			Assert.True(phone.WaitFor(() => AlertText(phone) == Texts.CreditCardPage.CheckoutSuccessfullAlertText));
			phone.Answer(Texts.SettingsEditBillingAddressPage.Ok);
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopCategoriesPage));
			// A completed checkout empties the cart.
			Assert.Equal(0, phone.OnMain(() => BaseShopPage.ShopIntent.Goods.Count));
			// The card is kept after payment, titled from its brand and last four digits.
			Assert.Equal("Visa 4242", Text(Records(server, "members")[0]["credit_card"], "title"));
			Assert.Contains(Records(server, "transactions"), transaction => Text(transaction, "product_name") == "Training hoodie" && Text(transaction, "payment_id") == orderId.ToString());
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void EditingTheBillingAddressKeepsIt()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtBilling(server);

			phone.Tap(Texts.SettingsBillingPage.BillingAddress);
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsEditBillingAddressPage && phone.Find("12 Park Road") != null));
			phone.Type("Address 1 Cell", "3 Mill Lane");
			phone.Type("Postcode Cell", "TB2 9XY");
			phone.Tap("Save");
			Assert.True(phone.WaitFor(() => AlertText(phone) == Texts.SettingsEditBillingAddressPage.SuccessMessage));
			phone.Answer(Texts.SettingsEditBillingAddressPage.Ok);
			phone.Back();

			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsBillingPage && phone.Find("3 Mill Lane") != null && phone.Find("TB2 9XY") != null));
			var member = Records(server, "members")[0];
			Assert.Equal("3 Mill Lane", Text(member, "address_1"));
			Assert.Equal("TB2 9XY", Text(member, "postcode"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ATransactionOpensItsInvoice()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtBilling(server);

			phone.Tap(Texts.SettingsBillingPage.AllTransactionsButton);
			Assert.True(phone.WaitFor(() => phone.TopPage is TransactionsHistoryPage && phone.Find("Ten class pass") != null));
			Assert.NotNull(phone.Find("Total: £36.00"));
			Assert.Null(phone.Find("Refund: Club T-shirt"));
			phone.Tap("Ten class pass");

			Assert.True(phone.WaitFor(() => phone.TopPage is WebViewPreviewPage));
			Assert.Equal(Texts.TransactionsHistoryPage.ReceiptTitle, phone.TopPage.Title);
			var source = phone.OnMain(() => phone.TopPage.Descendants().OfType<WebView>().Single().Source as UrlWebViewSource);
			Assert.EndsWith(Uri.EscapeDataString("https://billing.example/invoices/1.pdf"), source.Url);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AnEmptyCartDoesNotOpenAndIsNotOrdered()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtProducts(server);

			Assert.Null(phone.Find("OLD LOGO CAP"));
			phone.Tap("CartButton");
			// Lets any pending navigation happen, so an empty cart that did open would be caught.
			phone.Settle();
			Assert.IsType<ShopProductsPage>(phone.TopPage);

			AddToCart(phone, "CLUB T-SHIRT");
			phone.Tap("CartButton");
			Assert.True(phone.WaitFor(() => phone.TopPage is CartPage));
			phone.Tap("EditModeButton");
			phone.Tap("Trash");
			// Removing the last item leaves the cart page.
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductsPage));

			// The controller is called directly, because the app's screens never send an empty
			// cart. The server must refuse it without making an order.
			var refused = phone.OnMain(() => new ShopController().PurchaseAsync(new Member.Base.Api.Models.Shop.Purchase.Request { Purchases = new List<Member.Base.Api.Models.Serialize.Purchase.Form>() })).Result;
			Assert.Equal(StatusCode.UnprocessableEntity, refused.StatusCode);
			Assert.Null(refused.PaymentIntent);
			Assert.Empty(Records(server, "orders"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ABlankRequiredAddressFieldIsRefusedAndNotKept()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtBilling(server);

			phone.Tap(Texts.SettingsBillingPage.ShippingAddress);
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsEditBillingAddressPage && phone.Find("Torbet") != null));
			phone.Type("Town Cell", "");
			phone.Tap("Save");

			Assert.True(phone.WaitFor(() => AlertText(phone) == Texts.SettingsProfilePage.Errors["town"][Member.Base.Api.Models.Serialize.Error.Index.TypeEnum.Presence]));
			// A refused save keeps the old town and adds no shipping address.
			Assert.Equal("Torbet", Text(Records(server, "members")[0], "town"));
			Assert.Null(Records(server, "members")[0]["shipping_address"]);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void DirectDebitAndTheWebRedirectAreAnsweredUnpaid()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtProducts(server);
			AddToCart(phone, "TRAINING HOODIE");
			CheckOut(phone, "£39.50");

			Buy(phone, Texts.PayByDirectDebit);
			Assert.True(phone.WaitFor(() => HasSheet(phone)));
			// Direct debit asks for a bank account in a second sheet.
			phone.Answer("BANK ACCOUNT ENDING 11");
			Assert.True(phone.WaitFor(() => Records(server, "orders").Any(order => Text(order, "payment_method") == "gocardless")));
			phone.Settle();
			Assert.IsType<FinalCartPage>(phone.TopPage);
			Assert.Empty(phone.Dialogs);

			Buy(phone, "PayPal");
			Assert.True(phone.WaitFor(() => phone.TopPage is WebViewPaymentPage));
			var orders = Records(server, "orders");
			// The redirect payment makes a second order. orders[1] is that one, because records
			// are in the order they were made.
			Assert.Equal(2, orders.Length);
			// The checkout URL carries the new order id and the escaped return URLs.
			Assert.True(phone.WaitForText($"https://payments.example/paypal/checkout?order_id={Text(orders[1], "id")}&success_url={Uri.EscapeDataString(WebViewPaymentPage.SuccessUrl)}&failure_url={Uri.EscapeDataString(WebViewPaymentPage.FailureUrl)}"));
			Assert.All(orders, order => Assert.Equal("false", Text(order, "paid")));
			Assert.Equal(1, phone.OnMain(() => BaseShopPage.ShopIntent.Goods.Count));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void InAppPurchasesAreUnpaidInTheStoreAndThenOnTheServer()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtProducts(server);
			phone.OnMain(() => Resolver.Resolve<Configuration>().UseNativeInApps = true);
			AddToCart(phone, "CLUB T-SHIRT");
			CheckOut(phone, "£21.50");

			phone.Tap("BuyButton");
			// No store products are known yet, so the first native purchase fails with an alert.
			Assert.True(phone.WaitFor(() => AlertText(phone) == Texts.ServicePackagePage.ErrorPurchaseAsyncFailed));
			phone.Answer(Texts.SettingsEditBillingAddressPage.Ok);

			var store = (IAPManager)phone.OnMain(() => Resolver.Resolve<IIAPManager>());
			store.OnProductsUpdated(new List<string> { "torbetor.shop.tshirt" });
			// Hands back a fixed receipt, so the second tap reaches the server.
			store.Store = product => System.Threading.Tasks.Task.FromResult("receipt-for-" + product);
			phone.Tap("BuyButton");

			Assert.True(phone.WaitFor(() => Records(server, "orders").Any(order => Text(order, "payment_method") == "google")));
			phone.Settle();
			Assert.IsType<FinalCartPage>(phone.TopPage);
			Assert.Empty(phone.Dialogs);
			Assert.Equal(1, phone.OnMain(() => BaseShopPage.ShopIntent.Goods.Count));
			Assert.All(Records(server, "orders"), order => Assert.Equal("false", Text(order, "paid")));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ASubscriptionOffersTheRepeatingPaymentMethodsAndIsAnsweredUnpaid()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			var package = new Member.Base.Api.Models.Serialize.ServicePackage.Show { Id = 902, Subscribable = true };

			phone.OnMain(() => new PurchaseHelper { Page = phone.TopPage }.PurchaseServicePackageProduct(package));
			Assert.True(phone.WaitFor(() => HasSheet(phone)));
			// A subscribable package offers only the two repeating methods.
			Assert.Equal(new[] { Texts.PayByCreditCard, Texts.PayByDirectDebit }, phone.Dialogs.OfType<ActionSheetArguments>().Single().Buttons);
			phone.Answer(Texts.PayByDirectDebit);
			Assert.True(phone.WaitFor(() => HasSheet(phone)));
			phone.Answer("BANK ACCOUNT ENDING 11");

			Assert.True(phone.WaitFor(() => Records(server, "orders").Any(order => Text(order, "payment_method") == "gocardless")));
			var order = Records(server, "orders").Single();
			Assert.Equal("true", Text(order, "subscription"));
			Assert.Equal("false", Text(order, "paid"));
			// A package not on sale is refused.
			var notSold = phone.OnMain(() => new ShopController().SubscribeAsync(new Member.Base.Api.Models.Shop.Subscribe.Request { ServicePackageId = 999 })).Result;
			Assert.Equal(StatusCode.UnprocessableEntity, notSold.StatusCode);
			var otherMandate = phone.OnMain(() => new Member.Base.Api.Controllers.Shop.Payments.GocardlessController().SubscribeAsync(new Member.Base.Api.Models.Gocardless.Subscribe.Request
			{
				Gocardless = new Member.Base.Api.Models.Gocardless.Subscribe.Request.GocardlessHash { OrderId = long.Parse(Text(order, "id")), MandateId = "MD999" },
			})).Result;
			// A mandate other than the order's is refused on mandate_id, and no order is added.
			Assert.Equal("mandate_id", otherMandate.Errors.Single().On);
			Assert.Single(Records(server, "orders"));
			Assert.Empty(phone.Dialogs);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ACardKeptOnFileIsChargedAndAnotherCardIsAnsweredUnpaid()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtBilling(server);

			// This number is refused when the card token is made, so nothing is saved.
			TypeCard(phone, "4242424242424241");
			phone.Tap("Save");
			Assert.True(phone.WaitFor(() => AlertText(phone) == Texts.CreditCardPage.ErrorFailedToCreateStripeToken));
			phone.Answer(Texts.EditCreditCardPage.Ok);
			TypeCard(phone, "5555555555554444", "01", "29");
			phone.Tap("Save");
			Assert.True(phone.WaitFor(() => AlertText(phone) == Texts.EditCreditCardPage.UpdateSuccessfullAlertText));
			phone.Answer(Texts.EditCreditCardPage.Ok);
			var card = Records(server, "members")[0]["credit_card"];
			Assert.Equal("Mastercard 4444", Text(card, "title"));

			phone.OpenMenu();
			phone.Tap("shop_id");
			phone.Tap("programs_id");
			Assert.True(phone.WaitFor(() => phone.Find("STRENGTH PROGRAMMES") != null));
			phone.Tap("STRENGTH PROGRAMMES");
			Assert.True(phone.WaitFor(() => phone.Find("KETTLEBELL BASICS") != null));
			// Clears the cart, so only the programme is bought and the total is £19.00.
			phone.OnMain(() => BaseShopPage.ShopIntent.Goods.Clear());
			AddToCart(phone, "KETTLEBELL BASICS");
			CheckOut(phone, "£19.00");
			Buy(phone, Texts.PayByCreditCard);
			// The card kept on file is offered, shown by its last four digits.
			Assert.True(phone.WaitFor(() => phone.TopPage is CreditCardPage && phone.Find("4444") != null));
			phone.Tap("Buy");
			Assert.True(phone.WaitFor(() => Records(server, "orders").Any(order => Text(order, "attempts") == "1")));

			phone.Tap("EditCardButton");
			Assert.True(phone.WaitFor(() => AlertText(phone) == Texts.CreditCardPage.EditCardMessage));
			phone.Answer(Texts.CreditCardPage.EditCardYes);
			Assert.True(phone.WaitFor(() => phone.TopPage is EditCreditCardPage));
			// Replacing the card during payment with a refused number counts as a second attempt.
			// The kept card stays as it was.
			TypeCard(phone, "4000056655665556");
			phone.Tap("Update");

			Assert.True(phone.WaitFor(() => AlertText(phone) == Texts.EditCreditCardPage.ErrorDuringUpate));
			Assert.Equal("2", Text(Records(server, "orders").Single(), "attempts"));
			Assert.Equal("false", Text(Records(server, "orders").Single(), "paid"));
			Assert.Equal("Mastercard 4444", Text(Records(server, "members")[0]["credit_card"], "title"));
			Assert.Empty(phone.Looper.Errors);
		}
	}
}
