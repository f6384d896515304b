using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using AndroidHost;
using Member.Base.Models.Settings;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Services;
using Member.Base.Pages.ServicePackage;
using MemberApi;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using HomePage = Member.TORBETOR.Pages.Home.ProgressiveHomePage;

namespace Tests.Jobs
{
	/// <summary>
	/// The seed leaves 7 credits on the member's pass: booking a class takes one (6), cancelling
	/// the seeded Pilates booking gives one back (8), and wait lists take none.
	/// </summary>
	public class ClassesJobsTests
	{
		// The seed's classes (occurrences) by id, and the row each shows on a schedule.
		const long Boxfit = 1, Yoga = 2, Hiit = 3, Spin = 4, AquaFit = 5, Pilates = 6, PersonalTraining = 7;

		/// <summary>
		/// Rows are found and tapped by this exact text, so it must match the schedule's wording.
		/// </summary>
		static string Row(string service, string room) => $"{service} at TORBETOR Central ({room})";

		// Signed in, then the menu's Timetable entry (Classes, Swimming or My schedule).
		static Phone OnTimetable(RunningServer server, string entry)
		{
			var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("timetable_id");
			phone.Tap(entry);
			Assert.True(phone.WaitFor(() => phone.TopPage is BaseSchedulePage));
			return phone;
		}

		// A class days ahead may fall in the next week: the member moves on a period until its row shows.
		static void ShowRow(Phone phone, string row)
		{
			// Each try waits 3 seconds; the row may be at most two periods ahead, and a third miss
			// fails with the screen dump.
			for (var periods = 0; !phone.WaitForText(row, TimeSpan.FromSeconds(3)); periods++)
			{
				Assert.True(periods < 2, $"No period shows {row}:\n{phone.Screen()}");
				phone.Tap("NextPeriod");
			}
		}

		// Opens the class's page from the schedule and waits for its action button.
		static void OpenClass(Phone phone, string row, string action)
		{
			ShowRow(phone, row);
			phone.Tap(row);
			// The page arrives before its data, so also wait for the action button.
			Assert.True(phone.WaitFor(() => phone.TopPage is OccurrencePage && phone.Find(action) != null), phone.Screen());
		}

		static JsonObject BookingOf(RunningServer server, long occurrenceId, long userId = 1)
		{
			// The server's threads change the store while tests read it, so every read and write
			// holds Sync. Null means no booking: cancelling and leaving a wait list remove the
			// record.
			lock (server.Store.Sync)
				return server.Store.Records("class_bookings").FirstOrDefault(b => Store.Number(b, "occurrence_id") == occurrenceId && Store.Number(b, "user_id") == userId);
		}

		// The credits left on the member's class pass (the package that pays for the classes no subscription covers).
		static long? Credits(RunningServer server)
		{
			lock (server.Store.Sync)
			{
				var pass = server.Store.Find("client_service_packages", 1);
				// Null if either count is missing.
				return Store.Number(pass, "total_credits") - Store.Number(pass, "used_credits");
			}
		}

		static void Book(RunningServer server, long occurrenceId, long userId, string state = "joined", long? spot = null)
		{
			// Written straight to the store, as if another phone had booked; the spot stays null
			// for classes without a room map.
			lock (server.Store.Sync)
				server.Store.Add("class_bookings", new JsonObject { ["occurrence_id"] = occurrenceId, ["user_id"] = userId, ["state"] = state, ["room_map_spot_id"] = spot });
		}

		static AlertArguments Alert(Phone phone)
		{
			Assert.True(phone.WaitFor(() => Page.OpenDialogs.OfType<AlertArguments>().Any()));
			// The first open alert; any later ones are left for the caller.
			return phone.Dialogs.OfType<AlertArguments>().First();
		}

		[Fact]
		public void ClassBookedFromTheTimetableShowsInMyScheduleAndOnHome()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			Assert.Equal("Classes", phone.TopPage.Title);

			OpenClass(phone, Row("Boxfit", "Studio 1"), "Book");
			phone.Tap("Book");
			Assert.True(phone.WaitForText("Late cancel"));
			Assert.Equal("joined", Store.Text(BookingOf(server, Boxfit), "state"));
			// 7 - 1 = 6.
			Assert.Equal(6, Credits(server));

			phone.OpenMenu();
			phone.Tap("timetable_id");
			phone.Tap("my_schedule_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is MySchedulePage));
			ShowRow(phone, Row("Boxfit", "Studio 1"));

			phone.OpenMenu();
			phone.Tap("home_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is HomePage && phone.Find("Boxfit") != null));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void TheLocationRollerShowsTheChosenClubsClassesOrEveryClubs()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			// Written out because Row builds only Central's rows.
			const string harbour = "Yoga Flow at TORBETOR Harbour (Quay studio)";
			ShowRow(phone, Row("Boxfit", "Studio 1"));
			Assert.Null(phone.Find(harbour));

			// The roller is tapped by the initials it shows, which then change to the chosen
			// club's.
			HomeJobsTests.Choose(phone, "CEN", "TORBETOR Harbour");
			ShowRow(phone, harbour);
			Assert.True(phone.WaitFor(() => phone.Find("HAR") != null && RowsShown(phone, occurrence => occurrence.LocationName).All(club => club == "TORBETOR Harbour")), phone.Screen());

			HomeJobsTests.Choose(phone, "HAR", "All locations");
			Assert.True(phone.WaitFor(() => phone.Find(Row("Boxfit", "Studio 1")) != null && phone.Find(harbour) != null), phone.Screen());
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void BookingForALinkedMemberBooksThemOnlyWhenTheMemberMayBookForThem()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			// The linked members' user ids in the seed.
			const long sam = 1201, jo = 1202;

			HomeJobsTests.Choose(phone, "AM", "Sam Morgan");
			// Sam's schedule: the member's Pilates booking is not Sam's
			Assert.True(phone.WaitFor(() => phone.Find("SM") != null && phone.Find("Booked") == null), phone.Screen());
			OpenClass(phone, Row("Boxfit", "Studio 1"), "Book");
			phone.Tap("Book");
			Assert.True(phone.WaitForText("Late cancel"));
			Assert.Equal("joined", Store.Text(BookingOf(server, Boxfit, sam), "state"));
			// Booked under the linked member only; nothing under the signed-in member.
			Assert.Null(BookingOf(server, Boxfit));

			phone.OpenMenu();
			phone.Tap("timetable_id");
			phone.Tap("my_schedule_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is MySchedulePage));
			ShowRow(phone, Row("Boxfit", "Studio 1"));

			HomeJobsTests.Choose(phone, "SM", "Jo Morgan");
			phone.OpenMenu();
			phone.Tap("timetable_id");
			phone.Tap("Classes");
			OpenClass(phone, Row("Yoga Flow", "Studio 2"), "Book");
			phone.Tap("Book");
			// The member may not book for this linked member, so the booking is refused.
			Assert.Equal("You can't book this class right now.", Alert(phone).Message);
			Assert.Null(BookingOf(server, Yoga, jo));
		}

		[Fact]
		public void FullClassTakesTheMemberOnItsWaitingListAndLeavingTakesThemOff()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			ShowRow(phone, Row("HIIT", "Studio 1"));
			// HIIT is full in the seed, so its row offers the wait list instead of booking.
			Assert.NotNull(phone.Find("Wait list"));

			OpenClass(phone, Row("HIIT", "Studio 1"), "Join wait list");
			phone.Tap("Join wait list");
			Assert.True(phone.WaitForText("Leave wait list"));
			Assert.Equal("waiting", Store.Text(BookingOf(server, Hiit), "state"));

			phone.Tap("Leave wait list");
			Assert.True(phone.WaitForText("Join wait list"));
			Assert.Null(BookingOf(server, Hiit));
			// Joining and leaving cost nothing: still 7.
			Assert.Equal(7, Credits(server));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void CancellingABookingInMyScheduleGivesTheCreditBack()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "my_schedule_id");
			Assert.Equal("My schedule", phone.TopPage.Title);

			OpenClass(phone, Row("Pilates", "Studio 2"), "Cancel");
			phone.Tap("ActionButton");
			Assert.True(phone.WaitForText("Book"));
			Assert.Null(BookingOf(server, Pilates));
			Assert.Equal(8, Credits(server));

			phone.Back();
			Assert.True(phone.WaitFor(() => phone.TopPage is MySchedulePage));
			Assert.True(phone.WaitFor(() => phone.Find(Row("Pilates", "Studio 2")) == null), phone.Screen());
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void BookingAClassWithARoomMapTakesTheFreeSpotPicked()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			OpenClass(phone, Row("Spin Class", "Spin room"), "Book");

			phone.Tap("Book");
			// "3" showing means the map has loaded its spots.
			Assert.True(phone.WaitFor(() => phone.TopPage is RoomMapPage && phone.Find("3") != null));
			phone.Tap("2");
			phone.Tap("Confirm");
			phone.Settle();
			// Spot 2 is not accepted, so the map stays on top.
			Assert.IsType<RoomMapPage>(phone.TopPage);

			phone.Tap("3");
			phone.Tap("Confirm");
			Assert.True(phone.WaitFor(() => phone.TopPage is OccurrencePage && phone.Find("Bike 3") != null));
			Assert.Equal(3, Store.Number(BookingOf(server, Spin), "room_map_spot_id"));
			// The map was popped: only the schedule and the class page are left.
			Assert.Equal(2, phone.OnMain(() => phone.TopPage.Navigation.NavigationStack.Count));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AddToCalendarHandsTheBookingToThePhonesCalendar()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "my_schedule_id");
			var saved = new List<CalendarEvent>();
			var calendars = (CalendarsImplementation)CrossCalendars.Current;
			EventHandler<CalendarEvent> onSaved = (sender, e) => saved.Add(e);
			// CrossCalendars.Current is shared, so the handler is removed in finally for the next
			// tests.
			calendars.EventSaved += onSaved;
			try
			{
				OpenClass(phone, Row("Personal Training", "Gym floor"), "Add to calendar");
				phone.Tap("Add to calendar");
				Assert.True(phone.WaitFor(() => Page.OpenDialogs.OfType<ActionSheetArguments>().Any()));
				phone.Answer("Create new calendar");
				Assert.True(phone.WaitFor(() => Page.OpenDialogs.OfType<PromptArguments>().Any()));
				phone.Answer("Classes");

				Assert.Equal("Added to Classes", Alert(phone).Title);
				// Parsed to UTC to compare with the saved event's start.
				var start = DateTime.Parse(Store.Text(server.Store.Find("occurrences", PersonalTraining), "occurs_at"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
				var added = Assert.Single(saved);
				Assert.Equal(Row("Personal Training", "Gym floor"), added.Name);
				Assert.Equal(start, added.Start);
				Assert.Equal(TimeSpan.FromHours(1), added.End - added.Start);
			}
			finally
			{
				calendars.EventSaved -= onSaved;
			}
		}

		[Fact]
		public async System.Threading.Tasks.Task RateMeAsksOnTheThirdBookingAndRateOpensTheStore()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			var opened = new List<Uri>();
			EventHandler<Uri> onOpen = (sender, uri) => opened.Add(uri);
			// A static event: removed in finally so later tests are not affected.
			Device.OpenUriRequested += onOpen;
			try
			{
				foreach (var (row, id) in new[] { (Row("Boxfit", "Studio 1"), Boxfit), (Row("Yoga Flow", "Studio 2"), Yoga) })
				{
					OpenClass(phone, row, "Book");
					phone.Tap("Book");
					Assert.True(phone.WaitFor(() => BookingOf(server, id) != null && phone.Find("Book") == null));
					// After settling, neither of the first two bookings asked for a rating.
					phone.Settle();
					Assert.Empty(phone.Dialogs);
					phone.Back();
				}

				OpenClass(phone, Row("HIIT", "Studio 1"), "Join wait list");
				phone.Tap("Join wait list");
				// Joining the wait list counts as the third booking and brings the rating sheet.
				Assert.True(phone.WaitFor(() => Page.OpenDialogs.OfType<ActionSheetArguments>().Any(sheet => sheet.Buttons.Contains("Rate now"))));
				phone.Answer("Rate now");

				Assert.True(phone.WaitFor(() => opened.Count == 1));
				Assert.Equal("market://details?id=com.torbetor.member", opened[0].OriginalString);
				var settings = await phone.OnMain(() => RateMeSettings.Instance());
				Assert.True(settings.YesPressed);
				// The wait-list join is counted: 3.
				Assert.Equal(3, settings.BookingCount);
			}
			finally
			{
				Device.OpenUriRequested -= onOpen;
			}
		}

		[Fact]
		public void WithoutAPackageForTheClassBookingOffersThePackages()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Swimming");
			Assert.Equal("Swimming", phone.TopPage.Title);

			OpenClass(phone, Row("Aqua fit", "Pool"), "Book");
			phone.Tap("Book");
			var alert = Alert(phone);
			Assert.Equal("You don't have enough credits. Would you like to buy more?", alert.Message);
			phone.Answer("Buy credits");

			Assert.True(phone.WaitFor(() => phone.TopPage is ServicePackagesPage));
			// The packages page keeps the category the member came from.
			Assert.Equal("Swimming", phone.TopPage.Title);
			Assert.Null(BookingOf(server, AquaFit));
		}

		[Fact]
		public void LateCancelFromHomeAsksFirstAndKeepsTheCredit()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			phone.Tap("Book a class");
			Assert.True(phone.WaitFor(() => phone.TopPage is ClubSchedulePage));
			OpenClass(phone, Row("Boxfit", "Studio 1"), "Book");
			phone.Tap("Book");
			Assert.True(phone.WaitForText("Late cancel"));

			phone.OpenMenu();
			phone.Tap("home_id");
			Assert.True(phone.WaitFor(() => phone.TopPage is HomePage && phone.Find("Boxfit") != null));
			phone.Swipe("Boxfit");
			phone.Tap("Late cancel");
			Assert.Equal("It's too late to cancel for free. Do you still want to cancel?", Alert(phone).Message);
			// "Cancel" here declines the alert, so the booking stays.
			phone.Answer("Cancel");
			phone.Settle();
			Assert.NotNull(BookingOf(server, Boxfit));

			phone.Swipe("Boxfit");
			phone.Tap("Late cancel");
			Alert(phone);
			phone.Answer("OK");
			// Home reloads once the booking goes; the seeded Pilates booking still shows.
			Assert.True(phone.WaitForText("Pilates"));
			Assert.Null(BookingOf(server, Boxfit));
			// A late cancel keeps the credit: still 6 after the booking took one.
			Assert.Equal(6, Credits(server));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void SpotTakenWhileTheMemberChoseIsRefused()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			OpenClass(phone, Row("Spin Class", "Spin room"), "Book");
			phone.Tap("Book");
			Assert.True(phone.WaitFor(() => phone.TopPage is RoomMapPage && phone.Find("3") != null));
			phone.Tap("3");

			// Another member takes spot 3 between the pick and the confirm.
			Book(server, Spin, 801, spot: 3);
			phone.Tap("Confirm");

			Assert.Equal("This spot is no longer available. Please choose another one.", Alert(phone).Message);
			phone.Answer("OK");
			Assert.Null(BookingOf(server, Spin));
			// The refused booking took no credit.
			Assert.Equal(7, Credits(server));
		}

		[Fact]
		public void RefusedSpotCheckLeavesTheClassReadyForItsNextAction()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			OpenClass(phone, Row("Spin Class", "Spin room"), "Book");

			// Booked from another phone while this one showed the class: the spot check refuses a second booking.
			Book(server, Spin, 1);
			phone.Tap("Book");
			Alert(phone);
			phone.Answer("OK");

			// After the refusal the page gets its action button back, ready for another try.
			Assert.True(phone.WaitFor(() => phone.Find("ActionButton") != null), phone.Screen());
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ClassFilledWhileTheMemberLookedPutsThemOnTheWaitingList()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			OpenClass(phone, Row("Yoga Flow", "Studio 2"), "Book");

			// Users 900 to 909 fill all ten places before the member taps Book.
			foreach (var other in Enumerable.Range(900, 10))
				Book(server, Yoga, other);
			phone.Tap("Book");

			var alert = Alert(phone);
			Assert.Equal("Added to wait list", alert.Title);
			Assert.Equal("This class has 10 places. You are number 11 in the queue.", alert.Message);
			phone.Answer("OK");
			Assert.Equal("waiting", Store.Text(BookingOf(server, Yoga), "state"));
			Assert.True(phone.WaitForText("Leave wait list"));
		}

		[Fact]
		public void PeriodsMoveByWeeksAndTheActivityFilterNarrowsTheWeekUntilCleared()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTimetable(server, "Classes");
			var schedule = (BaseSchedulePage)phone.TopPage;
			var thisWeek = WeekShown(phone);
			// The current week has no earlier period to go to.
			Assert.Null(phone.Find("PreviousPeriod"));

			phone.Tap("NextPeriod");
			// A period is a week: the label moves on 7 days.
			Assert.True(phone.WaitFor(() => WeekShown(phone) == thisWeek.AddDays(7)));
			Assert.NotNull(phone.Find("PreviousPeriod"));
			Assert.True(phone.WaitFor(() => RowsShown(phone).SequenceEqual(ClassesIn(server, thisWeek.AddDays(7), null))), phone.Screen());

			// The bar shows All for the trainers, then for the activity categories.
			phone.Tap("All#2");
			Assert.True(phone.WaitFor(() => phone.TopPage is ActivityCategoriesFilterPage && phone.Find("Mind and body") != null));
			phone.Tap("Mind and body");
			Assert.True(phone.WaitFor(() => phone.TopPage == schedule));
			// "Mind and body" is activity category 2 in the seed.
			Assert.True(phone.WaitFor(() => RowsShown(phone).SequenceEqual(ClassesIn(server, thisWeek.AddDays(7), 2))), phone.Screen());

			// The bar now shows the chosen category's initials.
			phone.Tap("MAB");
			Assert.True(phone.WaitFor(() => phone.TopPage is ActivityCategoriesFilterPage));
			phone.Tap("Clear");
			Assert.True(phone.WaitFor(() => phone.TopPage == schedule && RowsShown(phone).SequenceEqual(ClassesIn(server, thisWeek.AddDays(7), null))), phone.Screen());

			phone.Tap("TodayButton");
			Assert.True(phone.WaitFor(() => WeekShown(phone) == thisWeek && phone.Find("PreviousPeriod") == null));
			Assert.Empty(phone.Looper.Errors);
		}

		/// <summary>
		/// The week's Monday comes from the "Week of dd/MM/yyyy" label, read in invariant culture.
		/// </summary>
		static DateTime WeekShown(Phone phone) =>
			DateTime.ParseExact(((Label)phone.Find("Next")).Text.Replace("Week of ", ""), "dd/MM/yyyy", CultureInfo.InvariantCulture);

		// The classes the schedule lists: their service titles, or what the selector reads of them.
		static List<string> RowsShown(Phone phone, Func<Member.Base.Api.Models.Serialize.Occurrence.Index, string> read = null) => phone.OnMain(() =>
			((BaseSchedulePage)phone.TopPage).ListView.TemplatedItems.OfType<Member.Base.Cells.OccurrenceCell>()
				.Select(cell => (Member.Base.Api.Models.Serialize.Occurrence.Index)((App.Platform.ViewModels.ElementViewModel)cell.BindingContext).Model).Select(read ?? (occurrence => occurrence.ServiceTitle)).ToList());

		// The group classes at TORBETOR Central in the club's week from its Monday, by start, as the store holds them.
		static List<string> ClassesIn(RunningServer server, DateTime monday, long? activityCategory)
		{
			// The club's weeks run Monday to Monday in London time; converting the bounds to UTC
			// turns, e.g., a summer Monday 00:00 into Sunday 23:00 UTC.
			var zone = TimeZoneInfo.FindSystemTimeZoneById("Europe/London");
			var since = TimeZoneInfo.ConvertTimeToUtc(monday, zone);
			var till = TimeZoneInfo.ConvertTimeToUtc(monday.AddDays(7), zone);
			// Only future, non-individual classes at location 1 in service category 1 count; ties
			// on start go by id, so the order matches the list exactly.
			lock (server.Store.Sync)
				return server.Store.Records("occurrences")
					.Select(o => (Start: DateTime.Parse(Store.Text(o, "occurs_at"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal), Occurrence: o, Service: server.Store.Find("services", Store.Number(o, "service_id").Value)))
					.Where(c => c.Start >= since && c.Start < till && c.Start > DateTime.UtcNow && !Store.Flag(c.Occurrence, "individual") && Store.Number(c.Occurrence, "location_id") == 1
						&& Store.Number(c.Service, "service_category_id") == 1 && (activityCategory == null || Store.Number(c.Service, "activity_category_id") == activityCategory))
					.OrderBy(c => c.Start).ThenBy(c => Store.Id(c.Occurrence))
					.Select(c => Store.Text(c.Service, "service_title")).ToList();
		}
	}
}
