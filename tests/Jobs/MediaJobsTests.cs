/*
 * Drives a signed-in phone against a local server through workout, announcement and stopwatch
 * screens, and checks three things: what the screen shows, what the speaker played and what the
 * server stored. Each test starts its own server, signs in through HomeJobsTests.SignedIn and
 * moves by tapping. It waits on conditions rather than fixed delays, except where elapsed time is
 * the point. The instance records every MediaPlayer playback start into one lock-guarded list.
 * Server checks read the store's "stats" and "stars" records under the store's Sync lock. Most
 * tests end by asserting that the looper logged no errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Android.Media;
using AndroidHost;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Pages.Documents;
using Member.Base.Models.Settings;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Club;
using Member.Base.Pages.Stopwatch;
using Member.Base.Pages.Workouts;
using MemberApi;
using Xamarin.Forms;
using Xunit;
using static Tests.Jobs.HomeJobsTests;

namespace Tests.Jobs
{
	public class MediaJobsTests : IDisposable
	{
		// What the device's speaker played, in order.
		readonly List<string> played = new List<string>();

		/// <summary>
		/// The handler is attached to a static event, so it must be detached in Dispose. Otherwise
		/// a finished test's instance would keep collecting sounds.
		/// </summary>
		public MediaJobsTests()
		{
			MediaPlayer.PlaybackStarted += OnPlayed;
		}

		public void Dispose()
		{
			MediaPlayer.PlaybackStarted -= OnPlayed;
		}

		/// <summary>
		/// Takes the same lock as Played, so an addition never overlaps a copy.
		/// </summary>
		void OnPlayed(object sender, MediaPlayer player)
		{
			lock (played)
				played.Add(player.DataSource);
		}

		/// <summary>
		/// Returns a snapshot, so assertions can enumerate and count it while playback keeps adding
		/// to the live list.
		/// </summary>
		List<string> Played()
		{
			lock (played)
				return played.ToList();
		}

		/// <summary>
		/// Opens the side menu, then "my_progress_id", then the given entry, which is matched by
		/// id.
		/// </summary>
		static void OpenMyProgress(Phone phone, string entry)
		{
			phone.OpenMenu();
			phone.Tap("my_progress_id");
			phone.Tap(entry);
		}

		/// <summary>
		/// Fails with a dump of the screen when the text never appears, instead of tapping
		/// something absent.
		/// </summary>
		static void TapWhenShown(Phone phone, string target)
		{
			Assert.True(phone.WaitForText(target), $"\"{target}\" is not on screen:\n{phone.Screen()}");
			phone.Tap(target);
		}

		// Workouts ▸ HIIT ▸ Quick burn ▸ Start workout: the workout page, ready to start.
		static void OpenQuickBurn(Phone phone)
		{
			OpenMyProgress(phone, "workouts_id");
			TapWhenShown(phone, "HIIT");
			TapWhenShown(phone, "Quick burn");
			TapWhenShown(phone, "Start workout");
			// Waits both for the page to be on top and for its Model to be set, so callers can tap
			// the page's controls right away.
			Assert.True(phone.WaitFor(() => phone.TopPage is EscapeWorkoutPage && ((EscapeWorkoutPage)phone.TopPage).Model != null));
		}

		/// <summary>
		/// Each stat record holds a "tick" object, and the ticks are filtered by operation_name.
		/// The list is built inside the lock, so callers count it after the lock is released.
		/// </summary>
		static List<JsonObject> Ticks(RunningServer server, string operation)
		{
			lock (server.Store.Sync)
				return server.Store.Records("stats").Select(stat => stat["tick"] as JsonObject).Where(tick => Store.Text(tick, "operation_name") == operation).ToList();
		}

		/// <summary>
		/// Matches a star on both its type name and its id, so starring workout 1 does not count as
		/// starring workout 2.
		/// </summary>
		static bool Starred(RunningServer server, string type, long id)
		{
			lock (server.Store.Sync)
				return server.Store.Records("stars").Any(star => Store.Text(star, "starrable_type") == type && Store.Number(star, "starrable_id") == id);
		}

		/// <summary>
		/// Reads the label on the main thread. It yields null when the id is missing or the element
		/// is not a Label.
		/// </summary>
		static string Text(Phone phone, string id) => phone.OnMain(() => (phone.Find(id) as Label)?.Text);

		// Every workout the pages on the stack list has its details and files on the device, as its cell fetches them when it shows it.
		static bool Downloaded(Phone phone) => phone.OnMain(() => phone.TopPage.Navigation.NavigationStack.OfType<ContentPage>()
			.SelectMany(page => page.Content?.Descendants() ?? Enumerable.Empty<Element>()).OfType<Member.Base.Views.EscapeWorkoutCell>()
			.All(cell => !(cell.Model is Member.Base.Api.Models.Serialize.Workout.Index workout) || workout.ContentDownloaded().Result));

		[Fact]
		public void WorkoutRunsToItsEndWithItsSoundsAndTheFinishIsTracked()
		{
			// Port 0 lets the system pick a free port. The chosen address is read back later
			// through server.Address.
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			OpenQuickBurn(phone);
			// Stack comes in through the static import of HomeJobsTests. Here it lists the four
			// pages pushed between the menu and the workout.
			Assert.Equal(new[] { "EscapeWorkoutCategoriesPage", "EscapeWorkoutsPage", "EscapeWorkoutLandingPage", "EscapeWorkoutPage" }, Stack(phone));

			phone.Tap("Start");
			// Waits for the first exercise to show before the longer wait for completion. A
			// failure therefore tells apart a workout that never started from one that never
			// finished.
			Assert.True(phone.WaitFor(() => Text(phone, "CurrentExercise") == "Squats"));
			Assert.True(phone.WaitForText("Workout complete", TimeSpan.FromSeconds(10)));

			Assert.Equal("Time remaining: 00:00", Text(phone, "TimeRemaining"));
			Assert.Contains(Played(), sound => sound.EndsWith("Sounds/Start.mp3"));
			Assert.Contains(Played(), sound => sound.EndsWith("Sounds/WorkoutSeconds.mp3"));
			// Waits for exactly one WorkoutEnd tick. Its first data item must carry id 1.
			Assert.True(phone.WaitFor(() => Ticks(server, "WorkoutEnd").Count == 1));
			// The id is read from the first object in the tick's "data_items" array.
			Assert.Equal(1, Store.Number((Ticks(server, "WorkoutEnd")[0]["data_items"] as JsonArray)[0] as JsonObject, "id"));
			Assert.Single(Ticks(server, "Play"));
			Assert.Single(Ticks(server, "ExerciseEnd_0"));
			// A single Play tick and a single ExerciseEnd_0 tick show that the run was recorded
			// once, not once per timer step.
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ExerciseWithNoRestRunsEachOfItsCycles()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			// The stored workout 1 is edited under the store lock before sign-in, so the phone
			// fetches the changed record. Its first exercise gets two cycles under the key
			// "excercises", spelt as the store has it.
			lock (server.Store.Sync)
				((server.Store.Find("workouts", 1)["excercises"] as JsonArray)[0] as JsonObject)["cycles"] = 2;
			using var phone = HomeJobsTests.SignedIn(server);

			OpenQuickBurn(phone);
			phone.Tap("Start");
			// The extra cycle lengthens the run, so this test allows 15 seconds instead of 10.
			Assert.True(phone.WaitForText("Workout complete", TimeSpan.FromSeconds(15)));

			// With two cycles the start sound must play exactly three times.
			Assert.Equal(3, Played().Count(sound => sound.EndsWith("Sounds/Start.mp3")));
			Assert.Equal("Time remaining: 00:00", Text(phone, "TimeRemaining"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void PausedWorkoutHoldsItsClockUntilResumed()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			OpenQuickBurn(phone);
			phone.Tap("Start");
			Assert.True(phone.WaitForText("Pause"));
			phone.Tap("Pause");
			// The remaining time is read right after pausing. The 1.5 second sleep is longer than
			// a one-second tick, so a clock still running would have changed by then.
			var held = Text(phone, "TimeRemaining");
			Thread.Sleep(1500);

			Assert.Equal(held, Text(phone, "TimeRemaining"));
			Assert.Null(phone.Find("Workout complete"));
			phone.Tap("Resume");
			// After resuming, the clock must move again and the Pause control must come back.
			Assert.True(phone.WaitFor(() => Text(phone, "TimeRemaining") != held));
			Assert.NotNull(phone.Find("Pause"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ExercisesPreviewLeadsThroughEachExerciseToItsImageFullScreen()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			OpenMyProgress(phone, "workouts_id");
			TapWhenShown(phone, "Strength");
			TapWhenShown(phone, "Full body");
			TapWhenShown(phone, "Start workout");
			// Waits until the preview button's text reads "3" before tapping it.
			Assert.True(phone.WaitFor(() => (phone.Find("PreviewExercises") as Button)?.Text == "3"));
			phone.Tap("PreviewExercises");
			Assert.True(phone.WaitForText("Legs"));
			Assert.IsType<MatrixPreviewExercisesPage>(phone.TopPage);

			phone.Tap("Lunges");
			Assert.True(phone.WaitFor(() => phone.TopPage is PreviewExercisePage && Text(phone, "NameLabel") == "Lunges"));
			Assert.Equal("00:30", Text(phone, "ValueLabel"));
			// Moving on from Lunges must show Plank together with its hint text.
			phone.Tap("NextExerciseLabel");
			Assert.True(phone.WaitFor(() => Text(phone, "NameLabel") == "Plank"));
			Assert.NotNull(phone.Find("Hips level with your shoulders."));
			// Sends a tap to each of the image's tap recognizers, on the main thread where UI
			// elements are touched.
			phone.OnMain(() =>
			{
				var image = ((PreviewExercisePage)phone.TopPage).ImagePreview;
				foreach (var tap in image.GestureRecognizers.OfType<TapGestureRecognizer>())
					tap.SendTapped(image);
			});

			Assert.True(phone.WaitFor(() => phone.TopPage is Member.Base.Pages.FullScreenImagePage));
			// Each opened exercise preview is logged once: Lunges as PreviewExercise_2 and Plank
			// as PreviewExercise_3.
			Assert.True(phone.WaitFor(() => Ticks(server, "PreviewExercise_2").Count == 1 && Ticks(server, "PreviewExercise_3").Count == 1));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void VideoWorkoutPlaysItsVideoUntilTheVideoIsTapped()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			OpenMyProgress(phone, "workouts_id");
			TapWhenShown(phone, "HIIT");
			TapWhenShown(phone, "Tabata core");
			TapWhenShown(phone, "Start workout");

			Assert.True(phone.WaitFor(() => phone.TopPage is VideoWorkoutPage));
			Assert.True(phone.WaitForText("Eight rounds of twenty seconds on, ten off."));
			Assert.NotNull(phone.Find("https://media.example/workouts/tabata-core.mp4"));
			// Opening the video page logs one View tick before anything is played.
			Assert.True(phone.WaitFor(() => Ticks(server, "View").Count == 1));

			// Tapping the play button must start the video's URL on the media player and hide the
			// button. Tapping the video must bring the button back.
			phone.Tap("SmartVideoViewButton");
			Assert.True(phone.WaitFor(() => Played().Contains("https://media.example/workouts/tabata-core.mp4")));
			Assert.Null(phone.Find("SmartVideoViewButton"));
			phone.Tap("https://media.example/workouts/tabata-core.mp4");
			Assert.True(phone.WaitFor(() => phone.Find("SmartVideoViewButton") != null));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void StarredWorkoutIsTheOneListedUnderStarred()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			OpenMyProgress(phone, "workouts_id");
			TapWhenShown(phone, "HIIT");
			Assert.True(phone.WaitForText("Tabata core"));
			// The first empty star on the HIIT list stars workout 1. The next assertion shows it
			// does not star workout 2 as well.
			phone.Tap("Empty Star Button");

			Assert.True(phone.WaitFor(() => Starred(server, "Heritage::Workouts::Workout", 1)));
			Assert.False(Starred(server, "Heritage::Workouts::Workout", 2));
			// The toolbar star filters the list down to starred workouts, which leaves Quick burn
			// and drops Tabata core.
			phone.Tap("EmptyToolbarStarButton");
			Assert.True(phone.WaitFor(() => phone.Find("Tabata core") == null && phone.Find("Quick burn") != null));
			Assert.NotNull(phone.Find("Filled Star Button"));
			// The test ends only after every listed workout's content is on the device.
			Assert.True(phone.WaitFor(() => Downloaded(phone)));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AnnouncementReadsAndItsPdfOpensInThePreview()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			OpenMyProgress(phone, "news_id");
			TapWhenShown(phone, "At the club");
			TapWhenShown(phone, "Events");
			TapWhenShown(phone, "Members' barbecue");
			Assert.True(phone.WaitForText("Join us on the terrace for food and music. Bring a friend!"));
			Assert.IsAssignableFrom<AnnouncementPage>(phone.TopPage);

			// Two Backs return from the announcement to the category list, where the Timetables
			// group is picked next.
			phone.Back();
			phone.Back();
			TapWhenShown(phone, "At the club");
			TapWhenShown(phone, "Timetables");
			TapWhenShown(phone, "Summer timetable");
			Assert.True(phone.WaitFor(() => phone.TopPage is WebViewPreviewPage));
			// The WebView is the first child of the page's StackLayout, and its URL source holds
			// the file address. The address is compared escaped because it appears percent-encoded
			// inside that URL.
			var source = phone.OnMain(() => ((UrlWebViewSource)((WebView)((StackLayout)((ContentPage)phone.TopPage).Content).Children[0]).Source).Url);
			Assert.EndsWith(Uri.EscapeDataString(server.Address + "/api/unified/media/files/8"), source);

			phone.Tap("EmptyToolbarStarButton");
			Assert.True(phone.WaitFor(() => Starred(server, "Heritage::Media::Announcement", 1)));
			// Two View ticks cover the announcement page and the preview. The single Play tick is
			// checked in the same wait.
			Assert.True(phone.WaitFor(() => Ticks(server, "View").Count == 2 && Ticks(server, "Play").Count == 1));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AnnouncementsOfACategoryWithNoTagPickedAreListedOfflineFromTheirLastLoad()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			// the command AnnouncementSubtitlesPage runs: the category's announcements, no tag picked
			Action open = () => phone.OnMain(() => new NavigationCommand<Member.Base.Api.Models.Serialize.AnnouncementCategory.Index, AnnouncementsPage>(phone.TopPage.Navigation)
				.Execute(new Member.Base.Api.Models.Serialize.AnnouncementCategory.Index { Id = 1 }));
			// Offline mode is switched on before any load, so the loads below can serve as the
			// offline copy.
			phone.OnMain(() => App.Platform.Ioc.Resolver.Resolve<Member.Base.Api.Configuration>().AllowOfflineMode = true);

			OpenMyProgress(phone, "news_id");
			Assert.True(phone.WaitForText("At the club"));
			// Opens and leaves the list twice while the server is up, waiting each time until the
			// page is really gone.
			for (var load = 0; load < 2; load++)
			{
				open();
				Assert.True(phone.WaitFor(() => phone.TopPage is AnnouncementsPage && phone.Find("New spin bikes") != null));
				phone.Back();
				Assert.True(phone.WaitFor(() => !(phone.TopPage is AnnouncementsPage)));
			}
			// With the server stopped, the list must still open, filled from the last load.
			server.Stop();
			open();
			Assert.True(phone.WaitFor(() => phone.TopPage is AnnouncementsPage && phone.Find("New spin bikes") != null), phone.Screen());
			Assert.NotNull(phone.Find("Members' barbecue"));
			Assert.Null(phone.Find("New spin bikes#2"));

			// The category list must also open from stored data with the server down.
			OpenMyProgress(phone, "news_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is AnnouncementCategoriesPage && phone.Find("At the club") != null), phone.Screen());
		}

		[Fact]
		public void SearchWithNoMatchListsNoAnnouncements()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			OpenMyProgress(phone, "news_id");
			TapWhenShown(phone, "At the club");
			TapWhenShown(phone, "Events");
			Assert.True(phone.WaitForText("New spin bikes"));

			// A term with no match must clear both entries. A second term must list only the
			// matching one.
			phone.Type("Search news", "zumba");
			Assert.True(phone.WaitFor(() => phone.Find("Members' barbecue") == null && phone.Find("New spin bikes") == null));
			phone.Type("Search news", "bikes");
			Assert.True(phone.WaitForText("New spin bikes"));
			Assert.Null(phone.Find("Members' barbecue"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void StopwatchKeepsItsLaps()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			// Patience is a static setting, so it is restored in finally even when a tap throws.
			var patience = Phone.Patience;

			OpenMyProgress(phone, "stopwatch_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is StopwatchPage));
			try
			{
				// A running stopwatch redraws all the time: tap without waiting for the screen to be still.
				Phone.Patience = TimeSpan.FromMilliseconds(300);
				phone.Tap("HugeStartButton");
				// The 300 ms sleeps put time between start and each split. The two splits are
				// expected to give two laps.
				Thread.Sleep(300);
				phone.Tap("Split");
				Thread.Sleep(300);
				phone.Tap("Split");
				phone.Tap("Stop");
			}
			finally
			{
				Phone.Patience = patience;
			}

			// ItemsSource may be null before any lap. The null then never equals 2, so the wait
			// keeps polling.
			Assert.True(phone.WaitFor(() => phone.OnMain(() => ((StopwatchPage)phone.TopPage).LapList.ItemsSource?.Cast<object>().Count()) == 2));
			Assert.NotNull(phone.Find("Reset"));
			Assert.Contains(Played(), sound => sound.EndsWith("Sounds/ButtonClick.wav"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void StopwatchSettingsAreKept()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			OpenMyProgress(phone, "stopwatch_id");
			TapWhenShown(phone, "SettingsButton");
			Assert.True(phone.WaitFor(() => phone.TopPage is StopwatchSettingsPage page && page.Switch.IsToggled));
			// Turning the switch off must reach the stored stopwatch settings. These are polled
			// until Countdown reads false or Patience runs out.
			phone.OnMain(() => ((StopwatchSettingsPage)phone.TopPage).Switch.IsToggled = false);
			Assert.True(SpinWait.SpinUntil(() => !Member.Base.Models.Settings.Stopwatch.Instance().Result.Countdown, Phone.Patience));

			phone.Back();
			TapWhenShown(phone, "SettingsButton");
			Assert.True(phone.WaitFor(() => phone.TopPage is StopwatchSettingsPage));
			// Settle lets the reopened page load the stored value before the switch is read.
			phone.Settle();
			Assert.False(phone.OnMain(() => ((StopwatchSettingsPage)phone.TopPage).Switch.IsToggled));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void PickedSongsPlayOneAfterTheOtherWithTheWorkout()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			MediaScannerConnection.ScanFile(Android.App.Application.Context, Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Music")), null, null);
			using var phone = HomeJobsTests.SignedIn(server);

			OpenQuickBurn(phone);
			phone.Tap("SelectTracks");
			TapWhenShown(phone, "MORNING-RUN.MP3");
			phone.Tap("POWER-HOUR.MP3");
			phone.Tap("Done");
			Assert.True(phone.WaitFor(() => phone.TopPage is EscapeWorkoutPage && (phone.Find("SelectTracks") as Button)?.Text == "2"));
			// The two picked tracks must be saved in workout 1's settings, not only shown on the
			// button.
			Assert.Equal(2, WorkoutSettings.ForWorkout(1).Result.SongIds.Count());

			phone.Tap("Start");
			Assert.True(phone.WaitFor(() => Played().Count(sound => sound.StartsWith("content://")) >= 2));
			var songs = Played().Where(sound => sound.StartsWith("content://")).Take(2).ToList();
			var ids = WorkoutSettings.ForWorkout(1).Result.SongIds.ToList();
			Assert.Equal(ids.Select(id => "content://media/external/audio/media/" + id), songs);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ContentProviderOpensItsWorkouts()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			// Navigates straight to the content providers page, scoped to workouts, without going
			// through the menu.
			phone.OnMain(() => new NavigationCommand<ContentProvidersPageIntent, ContentProvidersPage>(phone.TopPage.Navigation)
				.Execute(new ContentProvidersPageIntent { ShowFor = ContentProvidersPageIntent.ShowForEnum.Workouts }));
			Assert.True(phone.WaitFor(() => phone.TopPage is EscapeContentProvidersPage));
			TapWhenShown(phone, "Peak Yoga Studio");
			TapWhenShown(phone, "Yoga flow");
			// Inside a provider, only that provider's categories are listed, so HIIT must not
			// appear.
			Assert.Null(phone.Find("HIIT"));
			TapWhenShown(phone, "Sun salutation");

			Assert.True(phone.WaitFor(() => phone.TopPage is EscapeWorkoutLandingPage));
			Assert.True(phone.WaitForText("A gentle flow to start the day."));
			// Skip(1) leaves out the page the navigation started from, and checks only the pages
			// the provider flow pushed.
			Assert.Equal(new[] { "EscapeWorkoutCategoriesPage", "EscapeWorkoutsPage", "EscapeWorkoutLandingPage" }, Stack(phone).Skip(1));
			Assert.True(phone.WaitFor(() => Downloaded(phone)));
			Assert.Empty(phone.Looper.Errors);
		}
	}
}
