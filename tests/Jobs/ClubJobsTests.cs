/*
 * Drives the simulated phone against the test server through club features: the directory of
 * regions and clubs with a timetable document or schedule, feedback and trainer messages with
 * photo attachments, the social pages and their switch, unlocking a gate by scanning a QR code,
 * and a web view that loads with cookies. Helpers build the files a gallery or camera would
 * supply, a coloured PNG or a QR code image, in the temp folder. Pages the gym keeps out of its
 * menus are opened by running navigation commands on the main thread. Each test then checks the
 * page shown and the records in the server's store, read under Store.Sync.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using AndroidHost;
using App.Platform.Api.Network;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Pages.Documents;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.Directory;
using Member.Base.Commands;
using Member.Base.Pages.Club;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Scan;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Social;
using Member.Base.Pages.Web;
using Member.Base.Services;
using Member.Base.Views;
using MemberApi;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static Tests.Jobs.HomeJobsTests;

namespace Tests.Jobs
{
	public class ClubJobsTests
	{
		/// <summary>
		/// Reads the first WebView under the top ContentPage: its URL for a URL source, its HTML
		/// for an HTML source, else null; throws if the top page is not a ContentPage or holds no
		/// WebView.
		/// </summary>
		static string WebSource(Phone phone) => phone.OnMain(() =>
		{
			var web = ((Xamarin.Forms.ContentPage)phone.TopPage).Content.Descendants().OfType<WebView>().First();
			return (web.Source as UrlWebViewSource)?.Url ?? (web.Source as HtmlWebViewSource)?.Html;
		});

		// A picture file, as the gallery holds one.
		static string Picture(string name, SKColor color)
		{
			// A new GUID in each name keeps the files of different tests apart; the 40×30 bitmap
			// is filled with one colour and saved as PNG, and the path is returned for Pick.
			var path = Path.Combine(Path.GetTempPath(), "club-jobs-" + Guid.NewGuid().ToString("N") + "-" + name);
			using (var bitmap = new SKBitmap(40, 30))
			{
				bitmap.Erase(color);
				using (var file = File.Create(path))
					bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
			}
			return path;
		}

		// A printed QR code holding the text.
		static string QrCode(string text)
		{
			// The 200×200 matrix is copied cell by cell into a bitmap, set cells black and the
			// rest white, so the scanner can decode the same text.
			var matrix = new ZXing.QrCode.QRCodeWriter().encode(text, ZXing.BarcodeFormat.QR_CODE, 200, 200);
			var path = Path.Combine(Path.GetTempPath(), "club-jobs-qr-" + Guid.NewGuid().ToString("N") + ".png");
			using (var bitmap = new SKBitmap(matrix.Width, matrix.Height))
			{
				for (var x = 0; x < matrix.Width; x++)
					for (var y = 0; y < matrix.Height; y++)
						bitmap.SetPixel(x, y, matrix[x, y] ? SKColors.Black : SKColors.White);
				using (var file = File.Create(path))
					bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
			}
			return path;
		}

		// The social page's switch: the gym keeps its bottom toolbar off (the progressive bottom bar), so its button's command runs.
		static void OpenSocialSwitch(Phone phone) =>
			phone.OnMain(() => ((SocialBottomToolbar)((SocialPage)phone.TopPage).BottomToolbar).LeftButton.Command.Execute(null));

		/// <summary>
		/// Signs in, opens feedback from the menu and returns the phone for the caller to dispose.
		/// </summary>
		static Phone AtFeedback(RunningServer server)
		{
			var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("feedback_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is FeedbackPage));
			return phone;
		}

		/// <summary>
		/// Attaches a file through the Attach dialog; 'Image attached' appears even for a file that
		/// is no picture, so any refusal of the file comes only on Send.
		/// </summary>
		static void Attach(Phone phone, string path)
		{
			phone.Tap("Attach");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			phone.Answer("Choose a photo");
			phone.Pick(path);
			Assert.True(phone.WaitForText("Image attached"));
		}

		// The scan page, opened by the command of the home page's scan button (which the gym keeps off).
		static Phone AtScanner(RunningServer server)
		{
			var phone = HomeJobsTests.SignedIn(server);
			// Pushes the scan page onto the current page's navigation with an empty intent.
			phone.OnMain(() => new NavigationCommand<EmptyIntent, ScanQrCodePage>(phone.TopPage.Navigation).Execute(null));
			Assert.True(phone.WaitFor(() => phone.TopPage is ScanQrCodePage));
			return phone;
		}

		[Fact]
		public void ClubsLeadFromRegionsToAClubsDetailsAndItsTimetableDocument()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("clubs_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is DirectoryRegionsPage));
			// The North region must list the North club but not the Harbour club, which sits under
			// South coast.
			Assert.True(phone.WaitForText("North"));
			Assert.NotNull(phone.Find("South coast"));

			phone.Tap("North");
			Assert.True(phone.WaitFor(() => phone.TopPage is DirectoryClubsPage));
			Assert.True(phone.WaitForText("TORBETOR North"));
			Assert.Null(phone.Find("TORBETOR Harbour"));

			phone.Tap("TORBETOR North");
			Assert.True(phone.WaitFor(() => phone.TopPage is DirectoryClubDetails));
			Assert.Equal("TORBETOR North", phone.TopPage.Title);
			Assert.NotNull(phone.Find("20 North Road, Upper Torbet"));
			Assert.NotNull(phone.Find("+44 (1632) 960 200"));
			Assert.NotNull(phone.Find("Mon-Fri 06:00:22:00\nSat-Sun 08:00:20:00"));

			phone.Tap("ViewTimeTableButton");
			Assert.True(phone.WaitFor(() => phone.TopPage is WebViewPreviewPage));
			Assert.Equal("TORBETOR North", phone.TopPage.Title);
			// The document's address appears percent-escaped at the end of the web view's source,
			// and the navigation stack runs from regions to the preview.
			Assert.EndsWith(Uri.EscapeDataString("https://files.example/clubs/northgate/timetable.pdf"), WebSource(phone));
			Assert.Equal(new[] { "DirectoryRegionsPage", "DirectoryClubsPage", "DirectoryClubDetails", "WebViewPreviewPage" }, Stack(phone));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AClubWithoutATimetableDocumentOpensItsScheduleAtItsLocation()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("clubs_id");
			phone.Tap("South coast");
			Assert.True(phone.WaitForText("TORBETOR Harbour"));
			phone.Tap("TORBETOR Harbour");
			Assert.True(phone.WaitFor(() => phone.TopPage is DirectoryClubDetails));
			// The Harbour club shows no opening hours, and without a timetable document the same
			// button opens the club schedule with its location, 1300, as the current one.
			Assert.Null(phone.Find("Opening hours"));

			phone.Tap("ViewTimeTableButton");
			Assert.True(phone.WaitFor(() => phone.TopPage is ClubSchedulePage));
			Assert.Equal(1300, phone.OnMain(() => Resolver.Resolve<IRuntimeSettingsService>().Locations.Current.Id));
		}

		[Fact]
		public void FeedbackWithAPhotoReachesTheClub()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtFeedback(server);
			// An orange 40×30 PNG serves as the attached photo.
			var photo = Picture("gym.png", SKColors.Orange);

			phone.Type("Write your message here", "The rowing machine in studio 2 squeaks.");
			Attach(phone, photo);
			phone.Tap("Send");

			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Thanks! Your message has been sent.", AlertText(phone));
			phone.Answer("OK");
			// After the alert the text area is cleared, and the server must hold exactly one
			// feedback with the member, the text and an attachment.
			Assert.True(phone.WaitFor(() => string.IsNullOrEmpty(phone.OnMain(() => ((FeedbackPage)phone.TopPage).TextArea.Text))));
			lock (server.Store.Sync)
			{
				var sent = Assert.Single(server.Store.Records("feedbacks"));
				Assert.Equal(1, Store.Number(sent, "user_id"));
				Assert.Equal("The rowing machine in studio 2 squeaks.", Store.Text(sent, "text"));
				var url = Store.Text(sent["attachment"] as JsonObject, "url");
				// The attachment URL must equal the server address plus /api/unified/media/files/
				// and the media file's id; Single throws unless exactly one stored file matches,
				// and its base64 must equal the picked file's bytes.
				var file = server.Store.Records("media_files").Single(kept => url == server.Address + "/api/unified/media/files/" + Store.Id(kept));
				Assert.Equal("image/png", Store.Text(file, "content_type"));
				Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(photo)), Store.Text(file, "base64"));
			}
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AMessageFromATrainersPageGoesToThatTrainer()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("trainers_id");
			Assert.True(phone.WaitForText("Sam Carter"));
			phone.Tap("Sam Carter");
			phone.Tap("Message");
			Assert.True(phone.WaitFor(() => phone.TopPage is FeedbackPage));
			// Coming from the trainer's page, the feedback page is titled for that trainer, and
			// the message is addressed to trainer 901 with no attachment.
			Assert.Equal("Message Sam", phone.TopPage.Title);
			phone.Type("Write your message here", "Can we move Friday's session to 7am?");
			phone.Tap("Send");

			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Thanks! Your message has been sent.", AlertText(phone));
			lock (server.Store.Sync)
			{
				var sent = Assert.Single(server.Store.Records("feedbacks"));
				Assert.Equal(901, Store.Number(sent, "send_to_user_id"));
				Assert.Null(sent["attachment"]);
			}
		}

		[Fact]
		public void AnEmptyMessageOrAFileThatIsNoPictureIsRefusedWithItsReason()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtFeedback(server);

			// Sending with no text is refused first; then a text file is attached, Send is refused
			// for the file, the typed text stays, and no feedback reaches the store.
			phone.Tap("Send");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Please enter a message.", AlertText(phone));
			phone.Answer("OK");

			var notes = Path.Combine(Path.GetTempPath(), "club-jobs-" + Guid.NewGuid().ToString("N") + ".txt");
			File.WriteAllText(notes, "not a picture");
			phone.Type("Write your message here", "See the attached notes.");
			Attach(phone, notes);
			phone.Tap("Send");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("This file can't be attached.", AlertText(phone));
			phone.Answer("OK");
			Assert.Equal("See the attached notes.", phone.OnMain(() => ((FeedbackPage)phone.TopPage).TextArea.Text));

			lock (server.Store.Sync)
				Assert.Empty(server.Store.Records("feedbacks"));
		}

		[Fact]
		public void AMessageThatCannotReachTheServerSaysSoAndIsKept()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtFeedback(server);

			phone.Type("Write your message here", "The sauna door sticks.");
			// Stopping the server before Send makes the request fail; the typed message stays in
			// the text area to be sent again.
			server.Stop();
			phone.Tap("Send");
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0));
			Assert.Equal("Something went wrong. Please try again.", AlertText(phone));
			phone.Answer("OK");
			Assert.Equal("The sauna door sticks.", phone.OnMain(() => ((FeedbackPage)phone.TopPage).TextArea.Text));
		}

		[Fact]
		public void SocialPagesShowTheClubsPagesAndSwitchBetweenThem()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			// The Facebook page is opened by its detail navigation command; its source must carry
			// the club's Facebook address as an href parameter, the Twitter page's HTML an href to
			// the club's Twitter address, and Instagram loads its address directly.
			phone.OnMain(() => new DetailNavigationCommand<FacebookPage>().Execute(null));
			Assert.True(phone.WaitFor(() => phone.TopPage is FacebookPage));
			Assert.Contains("href=https://facebook.example/torbetor&", WebSource(phone));

			OpenSocialSwitch(phone);
			phone.Tap("Twitter");
			Assert.True(phone.WaitFor(() => phone.TopPage is TwitterPage));
			Assert.Contains("href=\"https://twitter.com/torbetor\"", WebSource(phone));

			OpenSocialSwitch(phone);
			phone.Tap("Instagram");
			Assert.True(phone.WaitFor(() => phone.TopPage is InstagramPage));
			Assert.Equal("https://instagram.example/torbetor", WebSource(phone));
			// Switching replaces the page rather than stacking it, so one page is on the stack,
			// and Facebook's label is no longer shown.
			Assert.Single(phone.OnMain(() => phone.TopPage.Navigation.NavigationStack));
			Assert.Null(phone.Find("Facebook"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void TheSocialSwitchOffersTwitterByTheClubsTwitterAddress()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			// Removing instagram_url from club 1 before sign-in makes the switch offer Twitter but
			// not Instagram, so its choices follow the addresses the club's settings hold.
			lock (server.Store.Sync)
				((JsonObject)server.Store.Find("clubs", 1)["settings"]).Remove("instagram_url");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OnMain(() => new DetailNavigationCommand<FacebookPage>().Execute(null));
			Assert.True(phone.WaitFor(() => phone.TopPage is FacebookPage));
			OpenSocialSwitch(phone);

			Assert.NotNull(phone.Find("Twitter"));
			Assert.Null(phone.Find("Instagram"));
		}

		[Fact]
		public void ScanningAGateCodeUnlocksTheGate()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtScanner(server);

			Assert.True(phone.Scan(QrCode("1002")));

			Assert.True(phone.WaitForText("Simulator unlocked"));
			// Each recorded unlock, of which there may be more than one, must name gate 2 and
			// member 1.
			lock (server.Store.Sync)
			{
				Assert.NotEmpty(server.Store.Records("gate_unlocks"));
				Assert.All(server.Store.Records("gate_unlocks"), unlock =>
				{
					Assert.Equal(2, Store.Number(unlock, "gate_id"));
					Assert.Equal(1, Store.Number(unlock, "user_id"));
				});
			}
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AMalformedCodeIsNotSentAndAnUnknownGateIsRefusedWithItsReason()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtScanner(server);

			// A URL is not a gate code, so the app rejects it itself; an unknown number reaches
			// the server, and its reason is shown after the app's message. Neither adds an unlock.
			Assert.True(phone.Scan(QrCode("https://example.org/gate")));
			Assert.True(phone.WaitForText("QR code has unsupported format"));

			Assert.True(phone.Scan(QrCode("9999")));
			Assert.True(phone.WaitForText("There was a problem unlocking the simulator. Please contact the team.\nReason: No gate has the number 9999."));
			lock (server.Store.Sync)
				Assert.Empty(server.Store.Records("gate_unlocks"));
		}

		[Fact]
		public void CookieWebViewLoadsItsPageWithTheIntentsCookies()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			var address = new Uri(server.Address + "/account/bookings");
			// The session cookie the service client holds for the server address is read from its
			// container to be passed in the intent.
			var session = phone.OnMain(() => Resolver.Resolve<IServiceClient>().CookieContainer.GetCookies(address)[Server.SessionCookie]);

			// The intent carries the session cookie and one with no domain; only the session
			// cookie must end up in the web view's container for that address, and the spinner
			// must be hidden.
			phone.OnMain(() => new NavigationCommand<CookieWebViewIntent, CookieWebViewPage>(phone.TopPage.Navigation).Execute(new CookieWebViewIntent
			{
				SourceUrl = address.AbsoluteUri,
				Title = "My bookings",
				Cookies = { session, new Cookie("no_domain", "dropped") },
			}));

			Assert.True(phone.WaitFor(() => phone.TopPage is CookieWebViewPage));
			Assert.Equal("My bookings", phone.TopPage.Title);
			Assert.Equal(address.AbsoluteUri, WebSource(phone));
			Assert.Equal($"{Server.SessionCookie}={session.Value}", phone.OnMain(() => ((CookieWebViewPage)phone.TopPage).WebView.Cookies.GetCookieHeader(address)));
			Assert.False(phone.OnMain(() => ((CookieWebViewPage)phone.TopPage).Spinner.IsVisible));
			Assert.Empty(phone.Looper.Errors);
		}
	}
}
