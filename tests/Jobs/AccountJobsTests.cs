/*
 * Drives a simulated Android phone running the member app against an in-process test server,
 * checking account flows end to end. It covers the commitments shown after sign-in (terms, PIN,
 * temporary password, home club, questionnaire, image slides) and picking one of several accounts.
 * It also covers the settings pages for profile, photo, notifications, default location and
 * booking permissions, password change through a link, deep links and the update prompt. Each test
 * starts its own server, signs a phone in through helpers from HomeJobsTests, acts by taps, typing
 * and links, then checks both what the phone shows and what the server's in-memory store holds.
 * Several tests stop the server mid-flow to reach the app's failure messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using AndroidHost;
using App.Platform.Forms.Pages.Documents;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Auth;
using Member.Base.Pages.Club;
using Member.Base.Pages.Commitment;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Shop;
using Member.Base.Pages.Stopwatch;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Workouts;
using MemberApi;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using HomePage = Member.TORBETOR.Pages.Home.ProgressiveHomePage;
using LoginPage = Member.Base.Pages.Auth.LoginPage;
using static Tests.Jobs.HomeJobsTests;

namespace Tests.Jobs
{
	public class AccountJobsTests
	{
		/// <summary>
		/// Base of the deep links handed to the phone; the routes the tests follow sit in its '#/'
		/// fragment.
		/// </summary>
		const string Site = "https://members.example/";

		/// <summary>
		/// True once sign-in has ended in the app shell: the application's main page has become the
		/// master-detail shell and the phone's top page is the progressive home page aliased as
		/// HomePage.
		/// </summary>
		static bool AtHome(Phone phone) => Phone.App.MainPage is MasterDetailPage && phone.TopPage is HomePage;

		/// <summary>
		/// Reads the greeting label on the main thread, since Xamarin.Forms views belong to it;
		/// throws if no element named Welcome is found or it is not a Label.
		/// </summary>
		static string Welcome(Phone phone) => phone.OnMain(() => ((Label)phone.Find("Welcome")).Text);

		/// <summary>
		/// Returns a deep copy of the member record taken under the store's lock, so the caller can
		/// read its fields after the lock is released without the server changing them underneath.
		/// </summary>
		static JsonObject Member(RunningServer server, long id)
		{
			lock (server.Store.Sync)
				return (JsonObject)server.Store.Find("members", id).DeepClone();
		}

		/// <summary>
		/// True while any confirmation record still names the user; the commitment tests use it to
		/// see that accepting removed the user's pending confirmation and declining left it.
		/// </summary>
		static bool Pending(RunningServer server, long userId)
		{
			lock (server.Store.Sync)
				return server.Store.Records("confirmations").Any(confirmation => Store.Number(confirmation, "user_id") == userId);
		}

		/// <summary>
		/// Finds the element showing the text, takes its parent as a Grid and returns the one
		/// Switch in that grid, on the main thread; throws if the parent is not a Grid or holds no
		/// Switch or more than one.
		/// </summary>
		static Switch SwitchBeside(Phone phone, string text) =>
			phone.OnMain(() => ((Grid)((Element)phone.Find(text)).Parent).Children.OfType<Switch>().Single());

		/// <summary>
		/// Polls read until the condition accepts the value, pausing about 100 ms between tries (a
		/// WaitFor whose condition never holds serves as the pause), for at most 100 retries after
		/// the first read, roughly ten seconds. It returns the last value read whether or not it
		/// matched, so callers assert on the result rather than on Wait itself.
		/// </summary>
		static T Wait<T>(Phone phone, Func<T> read, Func<T, bool> until)
		{
			var value = read();
			for (var tries = 0; tries < 100 && !until(value); tries++)
			{
				phone.WaitFor(() => false, TimeSpan.FromMilliseconds(100));
				value = read();
			}
			return value;
		}

		/// <summary>
		/// Each row is a member whose sign-in is followed by one commitment: the page type
		/// expected, a text it must show and the button that accepts it. The PIN row looks for the
		/// PIN itself and goes on with Next rather than Accept.
		/// </summary>
		[Theory]
		[InlineData("terms@example.org", 1203, typeof(CommitmentPage), "Please read and accept the terms and conditions of your club to continue.", "Accept")]
		[InlineData("health@example.org", 1204, typeof(CommitmentPage), "I confirm that I am in good health and will tell the staff about any condition that affects my training.", "Accept")]
		[InlineData("induction@example.org", 1205, typeof(CommitmentPage), "I have had my induction and know how to use the equipment safely.", "Accept")]
		[InlineData("pin@example.org", 1206, typeof(MemberPinCommitmentPage), "8642", "Next")]
		public void CommitmentShownAfterSignInIsAcceptedThenHome(string email, long userId, Type page, string text, string accept)
		{
			// Port 0 asks for any free port, so each test gets its own server and store;
			// server.Address carries the real address.
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = SignIn(server, email);

			Assert.True(phone.WaitFor(() => phone.TopPage?.GetType() == page));
			Assert.True(phone.WaitForText(text));
			phone.Tap(accept);

			// Accepting must lead into the home shell, remove the user's confirmation on the
			// server and leave no errors recorded by the phone's looper.
			Assert.True(phone.WaitFor(() => AtHome(phone)));
			Assert.False(Pending(server, userId));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void DecliningACommitmentEndsTheSignInAndItStaysPending()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = SignIn(server, "terms@example.org");

			Assert.True(phone.WaitFor(() => phone.TopPage is CommitmentPage));
			phone.Tap("Decline");

			// Declining returns to the login page, keeps the confirmation pending and creates no
			// session record, so nothing stays signed in.
			Assert.True(phone.WaitFor(() => phone.TopPage is LoginPage));
			Assert.True(Pending(server, 1203));
			lock (server.Store.Sync)
				Assert.Empty(server.Store.Records("sessions"));
		}

		[Fact]
		public void TemporaryPasswordIsChangedOnlyWithTheRightCurrentOne()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			// The store holds tmp-4711 for member 1207, as checked below, and signing in with it
			// brings up the change-password commitment.
			using var phone = SignIn(server, "newcomer@example.org", "tmp-4711");

			Assert.True(phone.WaitFor(() => phone.TopPage is ChangeTemporaryPasswordCommitmentPage));
			// A wrong current password goes first: the app must refuse it with an alert and the
			// stored password must stay tmp-4711.
			phone.Type("Enter your current password", "tmp-0000");
			phone.Type("Enter a new password", "fresh-start");
			phone.Type("Re-enter the new password", "fresh-start");
			phone.Tap("Accept");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Your current password is incorrect.", AlertText(phone));
			phone.Answer("OK");
			Assert.Equal("tmp-4711", Store.Text(Member(server, 1207), "password"));

			// Only the current password is retyped; the new password in both fields is still
			// entered from before the refusal.
			phone.Type("Enter your current password", "tmp-4711");
			phone.Tap("Accept");
			Assert.True(phone.WaitFor(() => AtHome(phone)));
			Assert.Equal("fresh-start", Store.Text(Member(server, 1207), "password"));
			Assert.False(Pending(server, 1207));
		}

		[Fact]
		public void TemporaryPasswordStaysToChangeWhileTheServerCannotBeReached()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = SignIn(server, "newcomer@example.org", "tmp-4711");

			Assert.True(phone.WaitFor(() => phone.TopPage is ChangeTemporaryPasswordCommitmentPage));
			phone.Type("Enter your current password", "tmp-4711");
			phone.Type("Enter a new password", "fresh-start");
			phone.Type("Re-enter the new password", "fresh-start");
			// Stopping the server after the form is filled makes the Accept request fail; the
			// store object stays readable afterwards, which lets the check below confirm the
			// password is unchanged.
			server.Stop();
			phone.Tap("Accept");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Something went wrong. Please try again.", AlertText(phone));
			phone.Answer("OK");

			// After the error the member stays on the commitment page instead of reaching home, so
			// the change can be tried again.
			Assert.IsType<ChangeTemporaryPasswordCommitmentPage>(phone.TopPage);
			Assert.Equal("tmp-4711", Store.Text(Member(server, 1207), "password"));
		}

		[Fact]
		public void HomeClubPickedFromTheClubsBecomesTheMembersHomeLocation()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = SignIn(server, "homeclub@example.org");

			Assert.True(phone.WaitFor(() => phone.TopPage is SelectHomeClubCommitmentPage));
			Assert.True(phone.WaitForText("TORBETOR Central"));
			// Tapping a club picks it at once; the North club is stored as home location 1200, the
			// same id the default-location test stores.
			phone.Tap("TORBETOR North");

			Assert.True(phone.WaitFor(() => AtHome(phone)));
			Assert.Equal(1200, Store.Number(Member(server, 1208), "home_location_id"));
			Assert.False(Pending(server, 1208));
		}

		// Signed in as the member with the questionnaire, its questions answered: its last page, before CLOSE.
		static Phone AtTheQuestionnairesEnd(RunningServer server)
		{
			// The returned phone is not disposed here; each caller owns it through its using.
			// Question 1 takes two choices, tapped one after another, and question 2 one.
			var phone = SignIn(server, "questions@example.org");

			Assert.True(phone.WaitFor(() => phone.TopPage is QuestionnaireCommitmentPage));
			phone.Tap("CONTINUE");
			Assert.True(phone.WaitForText("Question 1 of 2"));
			phone.Tap("Get fitter");
			phone.Tap("Have fun");
			phone.Tap("NEXT");
			Assert.True(phone.WaitForText("Question 2 of 2"));
			phone.Tap("3");
			phone.Tap("FINISH");
			Assert.True(phone.WaitForText("Thank you!"));
			return phone;
		}

		[Fact]
		public void QuestionnaireAnswersAreKeptAsABenchmark()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtTheQuestionnairesEnd(server);
			phone.Tap("CLOSE");

			Assert.True(phone.WaitFor(() => AtHome(phone)));
			Assert.False(Pending(server, 1209));
			lock (server.Store.Sync)
			{
				// Exactly one benchmark record must exist; its benchmark_values follow question
				// order, and Store.Wire turns each stored choice into a string so it compares with
				// the labels tapped.
				var values = (JsonArray)server.Store.Records("benchmarks").Single()["benchmark_values"];
				Assert.Equal(new[] { "Get fitter", "Have fun" }, values[0]["options"]["choices"].AsArray().Select(Store.Wire));
				Assert.Equal(new[] { "3" }, values[1]["options"]["choices"].AsArray().Select(Store.Wire));
			}
		}

		[Fact]
		public void QuestionnaireAnswersRefusedByTheServerCanBeSentAgain()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtTheQuestionnairesEnd(server);
			JsonObject session;
			// Removing the member's only session record makes the answers sent on CLOSE be
			// refused; the record is kept so it can be put back.
			lock (server.Store.Sync)
			{
				session = server.Store.Records("sessions").Single();
				server.Store.Remove("sessions", session);
			}
			phone.Tap("CLOSE");
			// Settle and a half-second pause give the refused request time to come back before
			// checking that the app stayed on the questionnaire.
			phone.Settle();
			phone.WaitFor(() => false, TimeSpan.FromMilliseconds(500));
			Assert.IsType<QuestionnaireCommitmentPage>(phone.TopPage);

			// Restoring the same session lets the second CLOSE go through; a single benchmark
			// afterwards shows the refused attempt stored nothing.
			server.Store.Add("sessions", session);
			phone.Tap("CLOSE");
			Assert.True(phone.WaitFor(() => AtHome(phone)));
			Assert.False(Pending(server, 1209));
			lock (server.Store.Sync)
				Assert.Single(server.Store.Records("benchmarks"));
		}

		[Fact]
		public void ImageSlidesOfferTheirButtonsOnTheLastSlide()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = SignIn(server, "slides@example.org");

			Assert.True(phone.WaitFor(() => phone.TopPage is ImageSlidesCommitmentPage));
			// The Accept button must be absent on the first slide and after one swipe, and present
			// after the second swipe.
			Assert.Null(phone.Find("Accept"));
			phone.Swipe(null);
			Assert.Null(phone.Find("Accept"));
			phone.Swipe(null);
			phone.Tap("Accept");

			Assert.True(phone.WaitFor(() => AtHome(phone)));
			Assert.False(Pending(server, 1210));
		}

		[Fact]
		public void OneOfTwoAccountsIsPickedAndHomeGreetsIt()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			// This e-mail and password match two accounts, so the app asks which one to use
			// instead of going home; the other account must be listed too.
			using var phone = SignIn(server, "family@example.org", "family123");

			Assert.True(phone.WaitFor(() => phone.TopPage is MultipleUserLoginPage));
			Assert.NotNull(phone.Find("Chris Taylor"));
			phone.Tap("Robin Taylor");

			Assert.True(phone.WaitFor(() => AtHome(phone)));
			Assert.Contains("Robin Taylor", Welcome(phone));
			// The one session on the server must belong to the account picked, 1212.
			lock (server.Store.Sync)
				Assert.Equal(1212, Store.Number(server.Store.Records("sessions").Single(), "user_id"));
			// the sign-in as the account picked ends as a sign-in does
			Assert.True(phone.WaitFor(() => SignInEnded(phone, server, 1)));
		}

		[Fact]
		public void SettingsListsPermissionsOnlyForAMemberWithLinkedClients()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			// The default signed-in member has linked clients and sees PERMISSIONS; CHANGE
			// PASSWORD is not listed on the settings page itself. This phone is disposed before
			// the second one signs in.
			using (var phone = HomeJobsTests.SignedIn(server))
			{
				phone.OpenMenu();
				phone.Tap("Settings");
				Assert.True(phone.WaitFor(() => phone.TopPage is SettingsPage));
				Assert.NotNull(phone.Find("PROFILE"));
				Assert.NotNull(phone.Find("PERMISSIONS"));
				Assert.Null(phone.Find("CHANGE PASSWORD"));
			}

			// A second phone on the same server signs in as a member without linked clients, who
			// must not see PERMISSIONS.
			using var other = SignIn(server, "sam.morgan@example.org");
			Assert.True(other.WaitFor(() => AtHome(other)));
			other.OpenMenu();
			other.Tap("Settings");
			Assert.True(other.WaitFor(() => other.TopPage is SettingsPage));
			Assert.Null(other.Find("PERMISSIONS"));

			// the lead client decides this member's notifications
			other.Tap("PREFERENCES");
			// The preferences page names the member it redirects to and hides the App
			// notifications switch, so this member cannot change it.
			Assert.True(other.WaitForText("Redirected to Alex Morgan"));
			Assert.False(other.OnMain(() => SwitchBeside(other, "App notifications").IsVisible));
		}

		[Fact]
		public void ProfileEditedInSettingsIsSavedAndGreetsOnTheNextStart()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using (var phone = HomeJobsTests.SignedIn(server))
			{
				phone.OpenMenu();
				phone.Tap("Settings");
				phone.Tap("PROFILE");
				Assert.True(phone.WaitFor(() => phone.TopPage is SettingsProfilePage && phone.Find("Alex Morgan") != null));
				// Clearing the name and saving must be refused with an alert while the stored name
				// stays as it was.
				phone.Type("Your name", "");
				phone.Tap("Save");
				Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
				Assert.Equal("Please enter your name.", AlertText(phone));
				phone.Answer("OK");
				Assert.Equal("Alex Morgan", Store.Text(Member(server, 1), "name"));

				phone.Type("Your name", "Alex Morgan-Reed");
				phone.Type("Phone number", "01632 960123");
				// The date of birth is stored as yyyy-MM-dd, and Ireland is stored as country 2,
				// as the checks after saving show.
				phone.Tap("Date of birth");
				phone.PickDate(new DateTime(1990, 5, 17));
				phone.Tap("Country");
				Assert.True(phone.WaitFor(() => phone.TopPage is Member.Base.Pages.SelectOptionPage<Member.Base.Api.Models.Serialize.Country.Index>));
				phone.Tap("Ireland");
				phone.Tap("Done");
				Assert.True(phone.WaitFor(() => phone.TopPage is SettingsProfilePage));
				phone.Tap("Save");

				Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
				Assert.Equal("Your profile has been updated.", AlertText(phone));
				var member = Member(server, 1);
				Assert.Equal("Alex Morgan-Reed", Store.Text(member, "name"));
				Assert.Equal("01632 960123", Store.Text(member, "phone_no"));
				Assert.Equal("1990-05-17", Store.Text(member, "dob"));
				Assert.Equal(2, Store.Number(member, "country_id"));
				Assert.Empty(phone.Looper.Errors);
			}

			// The Opens count is taken before the restart; the check below expects one more after
			// the remembered sign-in.
			var opens = Opens(server);
			// The first phone was disposed without clearing its data, so a new start goes straight
			// home on the remembered sign-in and greets the name saved above.
			using var again = Phone.Start(server.Address);
			Assert.True(again.WaitFor(() => AtHome(again)));
			Assert.Contains("Alex Morgan-Reed", Welcome(again));
			// the remembered sign-in ends as a sign-in does
			Assert.True(again.WaitFor(() => SignInEnded(again, server, opens + 1)));
		}

		[Fact]
		public void ProfileSavedWithTheLanguageUnchangedStaysAndASaveThatFailsSaysSo()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			// The locale is set before sign-in so that the save below sends it back unchanged.
			lock (server.Store.Sync)
				server.Store.Find("members", 1)["locale"] = "en-GB";
			using var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("Settings");
			phone.Tap("PROFILE");
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsProfilePage && phone.Find("Alex Morgan") != null));
			var opens = Opens(server);

			phone.Tap("Save");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Your profile has been updated.", AlertText(phone));
			phone.Answer("OK");
			// For two seconds the profile page must stay on top and Opens must not grow: a save
			// that keeps the language neither leaves the page nor adds to Opens.
			Assert.False(phone.WaitFor(() => !(phone.TopPage is SettingsProfilePage), TimeSpan.FromSeconds(2)));
			Assert.Equal(opens, Opens(server));
			Assert.Equal("en-GB", Store.Text(Member(server, 1), "locale"));

			// With the server stopped the same save must fail with the general error alert.
			server.Stop();
			phone.Tap("Save");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Something went wrong. Please try again.", AlertText(phone));
		}

		[Fact]
		public async System.Threading.Tasks.Task PhotoPickedOnHomeBecomesTheAvatarOnTheServer()
		{
			// An 8×8 teal PNG in the temp folder, named with the process id, plays the photo
			// picked from the gallery.
			var photo = Path.Combine(Path.GetTempPath(), "member-photo-" + Environment.ProcessId + ".png");
			using (var bitmap = new SKBitmap(8, 8))
			using (var file = File.Create(photo))
			{
				bitmap.Erase(SKColors.Teal);
				SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).SaveTo(file);
			}

			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			// Tapping the home page's profile image opens an action dialog; choosing a photo must
			// ask for media before the file is handed over.
			phone.Tap("ProfileImageId");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			phone.Answer("Choose a photo");
			Assert.True(phone.WaitFor(() => phone.MediaRequested));
			phone.Pick(photo);

			// Waits up to about ten seconds for the member record to gain an image URL.
			var url = Wait(phone, () => Store.Text(Member(server, 1)["image"] as JsonObject, "url"), value => value != null);
			Assert.NotNull(url);
			// The file served at that URL must be byte for byte the picked PNG, and the image
			// control on the phone must end up pointing at the same URL.
			Assert.Equal(File.ReadAllBytes(photo), await new System.Net.Http.HttpClient().GetByteArrayAsync(url));
			Assert.True(phone.WaitFor(() => ((Member.Base.Views.PickImageControl)phone.Find("ProfileImageId")).Attachment?.Url == url));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void NotificationSettingChangedInPreferencesIsKeptAndTheLastOneStaysOn()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("Settings");
			phone.Tap("PREFERENCES");
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsPreferencesPage && phone.Find("Email") != null));

			// Email goes on and App notifications off; the Wait below polls notification settings
			// set 2 until both changes show in its to_client values.
			phone.Toggle("Email");
			phone.Toggle("App notifications");
			Func<JsonObject> set = () => { lock (server.Store.Sync) return (JsonObject)server.Store.Find("notification_settings_sets", 2).DeepClone(); };
			// Looks up the one setting with the given key and returns its to_client flag, or null
			// when the flag is absent; Single throws if the key is missing or repeated.
			Func<JsonObject, string, bool?> on = (stored, key) => stored["notification_settings"].AsArray().Single(s => Store.Text((JsonObject)s, "key") == key)["to_client"]?.GetValue<bool>();
			var kept = Wait(phone, set, stored => on(stored, "global_notifications_email") == true && on(stored, "global_notifications_enabled") == false);
			Assert.True(on(kept, "global_notifications_email"));
			Assert.False(on(kept, "global_notifications_enabled"));

			// Switching Email off now would leave no method on, so the app refuses with an alert
			// and the switch stays on.
			phone.Toggle("Email");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("At least one notification method must stay on.", AlertText(phone));
			phone.Answer("OK");
			Assert.True(phone.OnMain(() => SwitchBeside(phone, "Email").IsToggled));

			// Leaving and reopening preferences must still show Email on, read back from what was
			// kept.
			phone.Back();
			phone.Tap("PREFERENCES");
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsPreferencesPage && phone.Find("Email") != null));
			Assert.True(phone.OnMain(() => SwitchBeside(phone, "Email").IsToggled));
		}

		[Fact]
		public void DefaultLocationPickedInPreferencesIsSaved()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("Settings");
			phone.Tap("PREFERENCES");
			Assert.True(phone.WaitFor(() => phone.Find("Default location") != null));

			phone.Tap("Default location");
			// The location picker is matched as SelectOptionPage<object>, so its option type must
			// be exactly object for this to pass.
			Assert.True(phone.WaitFor(() => phone.TopPage is Member.Base.Pages.SelectOptionPage<object>));
			phone.Tap("TORBETOR North");
			phone.Tap("Done");

			// After Done the preferences page shows NOR for the chosen club, and the member's
			// default_location_id becomes 1200.
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsPreferencesPage && phone.Find("NOR") != null));
			Assert.Equal(1200, Wait(phone, () => Store.Number(Member(server, 1), "default_location_id"), id => id == 1200));
		}

		// Signed in, then the menu's Settings and its PERMISSIONS page.
		static Phone AtPermissions(RunningServer server)
		{
			var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("Settings");
			phone.Tap("PERMISSIONS");
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsPermissionsPage && phone.Find("Who I can book for") != null));
			return phone;
		}

		[Fact]
		public void PermissionToBookForALinkedClientIsSavedForTheMember()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtPermissions(server);
			var opens = Opens(server);

			// Switching the linked client on adds 1202 to the member's book_for, which already
			// held 1201.
			phone.Toggle("Jo Morgan");

			var bookFor = Wait(phone, () => Member(server, 1)["hashed_permissions"]["book_for"].AsArray().Select(Store.Wire).ToList(), ids => ids.Contains("1202"));
			Assert.Equal(new[] { "1201", "1202" }, bookFor);
			// then the app signs in again in the background, ending as a sign-in does
			Assert.True(Wait(phone, () => Opens(server), count => count > opens) > opens);
			// The permission is kept on the member alone; the linked client 1202 gets none in its
			// own book_for.
			Assert.Empty(Member(server, 1202)["hashed_permissions"]["book_for"].AsArray());
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void PermissionThatCannotReachTheServerSwitchesBackAndSaysSo()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtPermissions(server);

			// With the server stopped, the switch must flip back once the error is dismissed, and
			// book_for must stay as it was.
			server.Stop();
			phone.Toggle("Jo Morgan");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Something went wrong. Please try again.", AlertText(phone));
			phone.Answer("OK");
			Assert.False(phone.OnMain(() => SwitchBeside(phone, "Jo Morgan").IsToggled));
			Assert.Equal(new[] { "1201" }, Member(server, 1)["hashed_permissions"]["book_for"].AsArray().Select(Store.Wire));
		}

		[Fact]
		public void PasswordChangedThroughItsLinkNeedsTheCurrentPassword()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			// The password page is opened through a link rather than the menu; the first try uses
			// a wrong current password and must leave secret123 stored.
			phone.Link(Site + "#/home/settings/profile/password");
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsChangePasswordPage));
			phone.Type("Enter your current password", "not-my-password");
			phone.Type("Enter a new password", "newpass1");
			phone.Type("Re-enter the new password", "newpass1");
			phone.Tap("Save");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Your current password is incorrect.", AlertText(phone));
			phone.Answer("OK");
			Assert.Equal("secret123", Store.Text(Member(server, 1), "password"));

			// Only the current password is retyped; the new one stays in both fields.
			phone.Type("Enter your current password", "secret123");
			phone.Tap("Save");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Your password has been changed.", AlertText(phone));
			Assert.Equal("newpass1", Store.Text(Member(server, 1), "password"));
		}

		[Fact]
		public void LinksOpenTheirPagesOnceSignedIn()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			var zone = TimeZoneInfo.FindSystemTimeZoneById("Europe/London");
			// The slot is 09:00 London time two days after today's London date, turned into UTC:
			// 08:00 UTC in summer time, 09:00 UTC otherwise. The literal Z in the format fits
			// because slot is UTC.
			var slot = TimeZoneInfo.ConvertTimeToUtc(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone).Date.AddDays(2).AddHours(9), zone);

			// Each route is paired with the page type it must open. Some types appear twice:
			// announcement 1 and transaction 1 both open a PreviewPage, while announcement 2 opens
			// an AnnouncementPage. The last link, #/home, ends the run on the home page.
			foreach (var (link, page) in new[]
			{
				("#/home/settings", typeof(Member.TORBETOR.Pages.Settings.SettingsPage)),
				("#/home/settings/notifications", typeof(Member.TORBETOR.Pages.Settings.SettingsPreferencesPage)),
				("#/home/settings/permissions", typeof(SettingsPermissionsPage)),
				("#/home/settings/profile/edit", typeof(SettingsProfilePage)),
				("#/home/settings/profile/password", typeof(SettingsChangePasswordPage)),
				("#/home/settings/billing", typeof(SettingsBillingPage)),
				("#/home/settings/billing/billing-address", typeof(SettingsEditBillingAddressPage)),
				("#/home/settings/transactions", typeof(TransactionsHistoryPage)),
				("#/home/settings/transactions/1", typeof(PreviewPage)),
				("#/home/settings/packages", typeof(ClientServicePackagesPage)),
				("#/home/settings/packages/1", typeof(ClientServicePackagePage)),
				("#/home/settings/product-channels/overview/1", typeof(ShopProductsPage)),
				("#/home/schedule?service_ids[]=902", typeof(ClubSchedulePage)),
				("#/home/schedule/my_schedule", typeof(MySchedulePage)),
				("#/home/schedule/occurrences/2", typeof(OccurrencePage)),
				("#/home/schedule/timeslot?trainer_activity_id=1&since=" + slot.ToString("yyyy-MM-ddTHH:mm:ssZ"), typeof(BookTimeslotPage)),
				("#/home/service-categories/overview/2/trainers", typeof(TrainersPage)),
				("#/home/service-categories/overview/2/trainer/901", typeof(TrainerPage)),
				("#/home/service-categories/overview/2/trainer/901/services", typeof(TrainerActivitiesPage)),
				("#/home/service-categories/overview/2/trainer/901/packages", typeof(TrainerServicePackagesPage)),
				("#/home/service-categories/overview/2/trainer/901/packages?package_id=903", typeof(ServicePackagePage)),
				("#/home/service-categories/overview/2/trainer/901/communicate", typeof(FeedbackPage)),
				("#/home/service-categories/overview/1/services", typeof(ServicesPage)),
				("#/home/service-categories/overview/1/service-packages", typeof(ServicePackagesPage)),
				("#/home/service-categories/overview/1/products/show/1", typeof(ShopProductDetailPage)),
				("#/home/cart", typeof(CartPage)),
				("#/home/shop/merchandise", typeof(ShopCategoriesPage)),
				("#/home/directories", typeof(DirectoryClubsPage)),
				("#/home/directories/regions", typeof(DirectoryRegionsPage)),
				("#/home/directories/overview/1", typeof(DirectoryClubDetails)),
				("#/home/my-development/workouts/index/my", typeof(WorkoutsPage)),
				("#/home/my-development/workouts", typeof(WorkoutCategoriesPage)),
				("#/home/my-development/workouts/index/workout/1", typeof(WorkoutLandingPage)),
				("#/home/my-development/workouts/index/workout/2", typeof(VideoWorkoutPage)),
				("#/home/my-development/workout-categories/2", typeof(WorkoutsPage)),
				("#/home/my-development/announcement-categories", typeof(AnnouncementCategoriesPage)),
				("#/home/my-development/announcement-categories/overview/1/announcements", typeof(AnnouncementCategoryPage)),
				("#/home/my-development/announcement-categories/overview/1/announcements/1101", typeof(AnnouncementsPage)),
				("#/home/my-development/announcement-categories/overview/1/announcements/index/show/2", typeof(AnnouncementPage)),
				("#/home/my-development/announcement-categories/overview/1/announcements/index/show/1", typeof(PreviewPage)),
				("#/home/feedback", typeof(FeedbackPage)),
				("#/home/stopwatch", typeof(StopwatchPage)),
				("#/home", typeof(HomePage)),
			})
			{
				// Each link is followed from wherever the previous one left the phone, and the
				// link is the failure message; Settle lets the page finish loading before checking
				// it shows no load error.
				phone.Link(Site + link);
				Assert.True(phone.WaitFor(() => page.IsInstanceOfType(phone.TopPage)), link);
				phone.Settle();
				Assert.Null(phone.Find("We couldn't load your data."));
			}

			// After #/home the detail navigation stack must hold only its root page, so the
			// earlier links leave no pages behind.
			Assert.Single(phone.OnMain(() => ((MasterDetailPage)Phone.App.MainPage).Detail.Navigation.NavigationStack));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void LinkThatStartsTheAppOpensAfterTheRememberedSignInButIsIgnoredWithoutOne()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			// This phone only signs in and is disposed at once, leaving a remembered sign-in for
			// the next start.
			using (var first = HomeJobsTests.SignedIn(server))
			{
			}

			// Started with a link, the app restores the sign-in and then opens feedback on top of
			// home, giving a stack of two.
			using (var phone = Phone.Start(server.Address, Site + "#/home/feedback"))
			{
				Assert.True(phone.WaitFor(() => phone.TopPage is FeedbackPage));
				Assert.Equal(2, phone.OnMain(() => ((MasterDetailPage)Phone.App.MainPage).Detail.Navigation.NavigationStack.Count));
				// the remembered sign-in ends as a sign-in does
				Assert.True(phone.WaitFor(() => SignInEnded(phone, server, 2)));
			}

			// With data cleared there is no remembered sign-in: the start link and a link received
			// on the login page are both ignored, and after signing in the phone stays on home for
			// a second.
			Phone.ClearData();
			using var fresh = Phone.Start(server.Address, Site + "#/home/feedback");
			fresh.Tap("StartedId");
			Assert.True(fresh.WaitFor(() => fresh.TopPage is LoginPage));
			fresh.Link(Site + "#/home/stopwatch");
			fresh.Type("LoginEntryId", "member@example.org");
			fresh.Type("PassEntryId", "secret123");
			fresh.Tap("LoginButtonId");
			Assert.True(fresh.WaitFor(() => AtHome(fresh)));
			Assert.False(fresh.WaitFor(() => !(fresh.TopPage is HomePage), TimeSpan.FromSeconds(1)));
		}

		[Fact]
		public void NewerVersionOnTheServerIsAnnouncedOnLoginAndHomeAndOpensItsPage()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			lock (server.Store.Sync)
				server.Store.Records("versions").First(version => Store.Text(version, "platform") == "android")["version"] = "2.0.0";
			var opened = new System.Collections.Concurrent.ConcurrentQueue<Uri>();
			// Device.OpenUriRequested is static, so the handler is removed in finally to keep it
			// from seeing requests from other tests.
			EventHandler<Uri> open = (sender, uri) => opened.Enqueue(uri);
			Device.OpenUriRequested += open;
			try
			{
				// the home page checks once per run of the app, as a new run starts with it unchecked
				typeof(Member.Base.Pages.Home.HomePage).GetField("_versionChecked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
				// Data is cleared so the app opens on its start screen; the first alert comes
				// there, before signing in, and a second one on home after it.
				Phone.ClearData();
				using var phone = Phone.Start(server.Address);
				phone.Tap("StartedId");

				Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
				Assert.Equal("This version of the app is no longer supported. Please update to the latest version.", AlertText(phone));
				phone.Answer("Update");
				Assert.True(phone.WaitFor(() => opened.Count == 1));

				phone.Type("LoginEntryId", "member@example.org");
				phone.Type("PassEntryId", "secret123");
				phone.Tap("LoginButtonId");
				Assert.True(phone.WaitFor(() => AtHome(phone) && phone.Dialogs.Count > 0));
				phone.Answer("Update");
				Assert.True(phone.WaitFor(() => opened.Count == 2));
				// Both Update answers must open the same store page for Android.
				Assert.All(opened, uri => Assert.Equal("https://apps.example/torbetor/android", uri.ToString()));
			}
			finally
			{
				Device.OpenUriRequested -= open;
			}
		}
	}
}
