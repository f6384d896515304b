using System.Linq;
using AndroidHost;
using Member.Base;
using Member.Base.Pages.Auth;
using MemberApi;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using LoginPage = Member.Base.Pages.Auth.LoginPage;
using static Tests.Jobs.HomeJobsTests;

namespace Tests.Jobs
{
	public class SignInJobsTests
	{
		/// <summary>
		/// Resolved anew on each read; the tests only read it inside phone.OnMain.
		/// </summary>
		static Localization Texts => App.Platform.Ioc.Resolver.Resolve<Localization>();

		/// <summary>
		/// An empty string still goes through Type, so the field ends up empty rather than keeping
		/// earlier text.
		/// </summary>
		static void LogIn(Phone phone, string email, string password)
		{
			phone.Type("LoginEntryId", email);
			phone.Type("PassEntryId", password);
			phone.Tap("LoginButtonId");
		}

		// A fresh install, past getting started, on the login page.
		static Phone AtLogin(RunningServer server)
		{
			// Without this, an account remembered by an earlier sign-in would start the app past
			// the login page.
			Phone.ClearData();
			var phone = Phone.Start(server.Address);
			phone.Tap("StartedId");
			Assert.True(phone.WaitFor(() => phone.TopPage is LoginPage));
			return phone;
		}

		// Signs the seed member in on a fresh install, then stops the app, leaving the remembered account.
		static void SignInAndStop(RunningServer server)
		{
			// Disposing the phone at the end of the method is what stops the app. Its data is not
			// cleared, so the next Phone.Start finds the remembered account.
			using var first = AtLogin(server);
			LogIn(first, "member@example.org", "secret123");
			// The wait keeps the phone alive until the sign-in has finished.
			Assert.True(first.WaitFor(() => Phone.App.MainPage is MasterDetailPage));
		}

		[Fact]
		public void GettingStartedLeadsToTheGymsLoginPage()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			Phone.ClearData();
			using var phone = Phone.Start(server.Address);

			Assert.IsType<GettingStartedPage>(phone.TopPage);
			phone.Tap("StartedId");

			Assert.True(phone.WaitFor(() => phone.TopPage is Member.TORBETOR.Pages.Auth.LoginPage));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void WrongPasswordOrEmptyFieldShowsTheInvalidLoginAlertAndStaysOnLogin()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtLogin(server);
			// Read once and compared by text on every round.
			var invalid = phone.OnMain(() => Texts.LoginPage.InvalidLoginAlert);

			// A wrong password, an empty password and an empty email all get the same alert.
			foreach (var (email, password) in new[] { ("member@example.org", "wrong-one"), ("member@example.org", ""), ("", "secret123") })
			{
				LogIn(phone, email, password);

				Assert.True(phone.WaitFor(() => AlertText(phone) == invalid.Text));
				// Answering clears the alert; otherwise the next round's wait would match the old
				// one at once.
				phone.Answer(invalid.ConfirmButton);
				Assert.IsAssignableFrom<LoginPage>(phone.TopPage);
			}

			Assert.Empty(phone.Looper.Errors);
			// No failed attempt may open a session.
			lock (server.Store.Sync)
				Assert.Empty(server.Store.Records("sessions"));
		}

		[Fact]
		public void NextStartSignsInWithTheRememberedAccountAndShowsHome()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			SignInAndStop(server);

			using var phone = Phone.Start(server.Address);

			Assert.True(phone.WaitFor(() => Phone.App.MainPage is MasterDetailPage));
			Assert.IsAssignableFrom<Member.Base.Pages.Home.HomePage>(phone.TopPage);
			// the remembered sign-in ends as a sign-in does
			Assert.True(phone.WaitFor(() => SignInEnded(phone, server, 2)));
			Assert.Empty(phone.Looper.Errors);
			// Two sessions: one from SignInAndStop, one from this start's remembered sign-in.
			lock (server.Store.Sync)
				Assert.Equal(2, server.Store.Records("sessions").Count);
		}

		[Fact]
		public void RememberedSignInTheServerNoLongerKnowsLeavesTheLoginPageReady()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			SignInAndStop(server);
			// With every identity gone, the remembered account no longer matches anything on the
			// server.
			lock (server.Store.Sync)
				foreach (var identity in server.Store.Records("identities").ToList())
					server.Store.Remove("identities", identity);

			using var phone = Phone.Start(server.Address);
			// The predicate is never true, so this just waits the whole second for the remembered
			// sign-in to fail. The result is ignored.
			phone.WaitFor(() => false, System.TimeSpan.FromSeconds(1));

			Assert.IsAssignableFrom<LoginPage>(phone.TopPage);
			Assert.NotNull(phone.Find("LoginButtonId"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ForgotPasswordAsksForTheEmailThenMailsTheReset()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtLogin(server);

			// With the email field still empty, the phone asks for an email instead of sending a
			// reset.
			phone.Tap("ForgotButton");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal(phone.OnMain(() => Texts.LoginPage.NoEmailForPasswordResetAlert.Text), AlertText(phone));
			// Dismissed so the next wait on Dialogs sees the new alert.
			phone.Answer("OK");

			phone.Type("LoginEntryId", "member@example.org");
			phone.Tap("ForgotButton");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal(phone.OnMain(() => Texts.LoginPage.SuccessfullPasswordResetAlert.Text), AlertText(phone));
			lock (server.Store.Sync)
				Assert.Contains(server.Store.Records("mails"), mail => Store.Text(mail, "kind") == "restore_password");
		}

		[Fact]
		public void JoinAddsTheMemberAndLeadsBackToSignIn()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtLogin(server);

			// The gym's login page keeps its join button off screen (ShowJoinNowButton); its command is what the button does.
			phone.OnMain(() => ((LoginPage)phone.TopPage).JoinButton.Command.Execute(null));
			Assert.True(phone.WaitFor(() => phone.TopPage is JoinPage));

			phone.Type("FirstNameEntry", "Ann");
			phone.Type("SurnameEntry", "Lee");
			// An email without "@" makes the join fail.
			phone.Type("EmailEntry", "ann.example.org");
			phone.Tap("Join");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal(phone.OnMain(() => Texts.JoinPage.FailureAlert.Text), AlertText(phone));
			phone.Answer("OK");

			phone.Type("EmailEntry", "ann@example.org");
			phone.Tap("Join");
			Assert.True(phone.WaitFor(() => phone.TopPage is JoinSuccessPage));
			lock (server.Store.Sync)
				Assert.Equal("Ann Lee", Store.Text(server.Store.Member("ann@example.org"), "name"));

			// After joining, sign-in goes back through getting started. The login page is then the
			// only page on the stack.
			phone.Tap("SignIn");
			Assert.True(phone.WaitFor(() => phone.TopPage is GettingStartedPage));
			phone.Tap("StartedId");
			Assert.True(phone.WaitFor(() => phone.TopPage is LoginPage));
			Assert.Single(phone.OnMain(() => Phone.App.MainPage.Navigation.NavigationStack));
			Assert.Empty(phone.Looper.Errors);
		}
	}
}
