using System;
using System.Linq;
using System.Text.Json.Nodes;
using AndroidHost;
using App.Platform.Ioc;
using App.Platform.Persistence;
using Member.Base.Models.Settings;
using Member.Base.Pages.Auth;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Menu;
using Member.Base.Pages.Settings;
using MemberApi;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using HomePage = Member.TORBETOR.Pages.Home.ProgressiveHomePage;
using LoginPage = Member.Base.Pages.Auth.LoginPage;

namespace Tests.Jobs
{
	public class HomeJobsTests
	{
		// A fresh install with the seed member signed in, on the gym's home page, the sign-in ended.
		internal static Phone SignedIn(RunningServer server)
		{
			// Opens are counted before signing in, so the wait below looks for exactly one more.
			var opens = Opens(server);
			var phone = SignIn(server, "member@example.org");
			// The main page turns master-detail before the sign-in finishes, so the test also
			// waits for the sign-in's last step.
			Assert.True(phone.WaitFor(() => Phone.App.MainPage is MasterDetailPage && SignInEnded(phone, server, opens + 1)));
			return phone;
		}

		// Signed in, then the menu's Settings and its BILLING page, the member's billing address shown.
		internal static Phone AtBilling(RunningServer server)
		{
			var phone = SignedIn(server);
			phone.OpenMenu();
			phone.Tap("Settings");
			phone.Tap("BILLING");
			// The billing address arrives after the page opens, so the test waits for it as well
			// as for the page.
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsBillingPage && phone.Find("12 Park Road") != null));
			return phone;
		}

		// A fresh install, signing in as the given member.
		internal static Phone SignIn(RunningServer server, string email, string password = "secret123")
		{
			// Clearing stored data makes this a first start, which opens on the getting-started
			// screen.
			Phone.ClearData();
			var phone = Phone.Start(server.Address);
			phone.Tap("StartedId");
			Assert.True(phone.WaitFor(() => phone.TopPage is LoginPage));
			phone.Type("LoginEntryId", email);
			phone.Type("PassEntryId", password);
			phone.Tap("LoginButtonId");
			return phone;
		}

		// The message of the alert open on screen, if any.
		internal static string AlertText(Phone phone) => phone.Dialogs.OfType<AlertArguments>().Select(alert => alert.Message).FirstOrDefault();

		// A roller of the bottom bar opens its list dialog; the item chosen there becomes its value.
		internal static void Choose(Phone phone, string roller, string item)
		{
			phone.Tap(roller);
			// On failure, the screen's contents are printed to show what the picker offered
			// instead.
			Assert.True(phone.WaitFor(() => phone.PickerDialog?.Items.Contains(item) == true), phone.Screen());
			phone.Answer(item);
		}

		// The pages on the navigation stack, by type name.
		internal static string[] Stack(Phone phone) => phone.OnMain(() => phone.TopPage.Navigation.NavigationStack.Select(page => page.GetType().Name).ToArray());

		// The app-open ticks the server has had: a sign-in sends one as it keeps its settings on the phone.
		internal static int Opens(RunningServer server)
		{
			// The lock is held because the server may be adding stats while they are counted.
			lock (server.Store.Sync)
				return server.Store.Records("stats").Count(stat => Store.Text(stat["tick"] as JsonObject, "operation_name") == "Open");
		}

		// Whether the server has had the given number of app-open ticks and the phone keeps the account's settings marked as past
		// its commitments: what a sign-in does last. Read through the connection the app stores them with, so the read never meets its write.
		internal static bool SignInEnded(Phone phone, RunningServer server, int opens) => Opens(server) >= opens && phone.OnMain(() =>
			Resolver.Resolve<SqliteStorage>().Connection.Table<AutoLoginSettings>().ToListAsync().Result.Any(settings => settings.CommitmentsAndTutorialsShown));

		// A copy of the server's records of a collection.
		internal static JsonObject[] Records(RunningServer server, string collection)
		{
			// Deep copies let callers read the records after the lock is released, even if the
			// server changes the originals.
			lock (server.Store.Sync)
				return server.Store.Records(collection).Select(record => (JsonObject)record.DeepClone()).ToArray();
		}

		[Fact]
		public void LoginShowsTheMenuAndTheGymsHomePage()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = SignedIn(server);

			Assert.IsType<ExpandableMenuPage>(((MasterDetailPage)Phone.App.MainPage).Master);
			Assert.IsType<HomePage>(phone.TopPage);
			Assert.Contains("Alex Morgan", phone.OnMain(() => ((Label)phone.Find("Welcome")).Text));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void MenuItemOpensItsPageOnTheDetailAndMarksItsRow()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = SignedIn(server);

			phone.OpenMenu();
			Assert.IsType<ExpandableMenuPage>(phone.TopPage);
			phone.Tap("feedback_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is FeedbackPage));
			// The tapped row's container is the element found as "Selected", so the marking
			// follows the menu item.
			Assert.Same(phone.OnMain(() => ((Element)phone.Find("feedback_id")).Parent), phone.Find("Selected"));

			phone.OpenMenu();
			phone.Tap("home_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is HomePage));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void LogOutEndsTheSessionAndTheNextStartDoesNotSignIn()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using (var phone = SignedIn(server))
			{
				phone.OpenMenu();
				phone.Tap("Log out");
				Assert.True(phone.WaitFor(() => phone.TopPage is LoginPage));
				Assert.Empty(phone.Looper.Errors);
				lock (server.Store.Sync)
					Assert.Empty(server.Store.Records("sessions"));
			}

			// No data is cleared here, so this start sees whatever the log-out left stored.
			using var again = Phone.Start(server.Address);
			// The new phone must stay on the getting-started page for the full three seconds. A
			// false result means it never left.
			Assert.False(again.WaitFor(() => !(again.TopPage is GettingStartedPage), TimeSpan.FromSeconds(3)));
		}
	}
}
