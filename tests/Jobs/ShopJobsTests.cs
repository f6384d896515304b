using System;
using System.Linq;
using System.Text.Json.Nodes;
using AndroidHost;
using App.Platform.Forms.Pages.Documents;
using App.Platform.IAP;
using App.Platform.Ioc;
using Member.Base;
using Member.Base.Api;
using Member.Base.Pages.Payment;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Shop;
using MemberApi;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Tests.Jobs
{
	public class ShopJobsTests
	{
		static Localization Texts => Resolver.Resolve<Localization>();

		static JsonObject[] Records(RunningServer server, string collection)
		{
			lock (server.Store.Sync)
				return server.Store.Records(collection).Select(record => (JsonObject)record.DeepClone()).ToArray();
		}

		// Signed in, the menu's Shop > Merchandise, then a category: its products on screen.
		static Phone AtProducts(RunningServer server, string category = "APPAREL")
		{
			var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("shop_id");
			phone.Tap("merchandise_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopCategoriesPage && phone.Find(category) != null));
			phone.Tap(category);
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductsPage && phone.Find("£18.00") != null || phone.Find("£9.00") != null));
			return phone;
		}

		static void AddToCart(Phone phone, string product)
		{
			phone.Tap(product);
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductDetailPage));
			phone.Tap("AddToCart");
			Assert.True(phone.WaitForText(Texts.ShopProductDetailPage.AddedToCart));
			phone.Back();
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductsPage));
		}

		[Fact]
		public void BrowseToAProductAndStarIt()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtProducts(server);

			Assert.NotNull(phone.Find("TRAINING HOODIE"));
			Assert.Null(phone.Find("OLD LOGO CAP"));
			phone.Tap("CLUB T-SHIRT");
			Assert.True(phone.WaitFor(() => phone.TopPage is ShopProductDetailPage));
			Assert.True(phone.WaitForText("A soft cotton T-shirt with the club's logo."));
			phone.Tap("Empty Toolbar Star Button");

			Assert.True(phone.WaitFor(() => Records(server, "stars").Any(star => star["starrable_type"]?.ToString() == "Heritage::Shop::ContentProviderProduct" && (long)star["starrable_id"] == 1)));
			Assert.Empty(phone.Looper.Errors);
		}
	}
}
