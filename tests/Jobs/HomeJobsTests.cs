using System;
using AndroidHost;
using Member.Base.Pages.Auth;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Menu;
using MemberApi;
using Xamarin.Forms;
using Xunit;
using HomePage = Member.TORBETOR.Pages.Home.ProgressiveHomePage;
using LoginPage = Member.Base.Pages.Auth.LoginPage;

namespace Tests.Jobs
{
	public class HomeJobsTests
	{
		// A fresh install with the seed member signed in, on the gym's home page.
		internal static Phone SignedIn(RunningServer server)
		{
			Phone.ClearData();
			var phone = Phone.Start(server.Address);
			phone.Tap("StartedId");
			Assert.True(phone.WaitFor(() => phone.TopPage is LoginPage));
			phone.Type("LoginEntryId", "member@example.org");
			phone.Type("PassEntryId", "secret123");
			phone.Tap("LoginButtonId");
			Assert.True(phone.WaitFor(() => Phone.App.MainPage is MasterDetailPage));
			return phone;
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

			using var again = Phone.Start(server.Address);
			Assert.False(again.WaitFor(() => !(again.TopPage is GettingStartedPage), TimeSpan.FromSeconds(3)));
		}
	}
}
