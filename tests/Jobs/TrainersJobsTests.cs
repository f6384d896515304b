using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using AndroidHost;
using Member.Base;
using Member.Base.Headers.GroupingCollections;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Trainers;
using MemberApi;
using NodaTime.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using BookTimeslotPage = Member.TORBETOR.Pages.Trainers.BookTimeslotPage;
using ErrorType = Member.Base.Api.Models.Serialize.Error.Index.TypeEnum;
using TimeSlot = Member.Base.Api.Models.Serialize.TimeSlot.Index;
using static Tests.Jobs.HomeJobsTests;

namespace Tests.Jobs
{
	public class TrainersJobsTests
	{
		static Localization Texts => App.Platform.Ioc.Resolver.Resolve<Localization>();

		/// <summary>
		/// Waits for the top page to be of type T. On failure the message carries the screen dump.
		/// </summary>
		static T Shows<T>(Phone phone) where T : Page
		{
			Assert.True(phone.WaitFor(() => phone.TopPage is T), $"{typeof(T).Name} is not on screen:\n{phone.Screen()}");
			return (T)phone.TopPage;
		}

		/// <summary>
		/// Single means exactly one alert: any other dialog, or a second alert, fails the test.
		/// </summary>
		static string Alert(Phone phone)
		{
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0), phone.Screen());
			return phone.Dialogs.OfType<AlertArguments>().Select(alert => alert.Message).Single();
		}

		// Menu, Trainers, a trainer, Book, (the member booked for,) an activity: the trainer's free slots of next week.
		static TimeslotsPage TrainerSlots(Phone phone, string trainer, string activity, string client = null)
		{
			phone.OpenMenu();
			phone.Tap("trainers_id");
			Assert.True(phone.WaitForText(trainer));
			phone.Tap(trainer);
			Shows<ProgressiveTrainerPage>(phone);
			phone.Tap("BOOK");
			Shows<TrainerActivitiesPage>(phone);
			Assert.True(phone.WaitForText(activity));
			// The member is chosen before the activity is tapped, so the slots and the booking are
			// for that member.
			if (client != null)
				Choose(phone, "AM", client);
			phone.Tap(activity);
			var page = Shows<TimeslotsPage>(phone);
			phone.Tap("NextPeriod");
			// Lets the week's load run before the caller counts slots.
			phone.Settle();
			return page;
		}

		// Signed in, then the menu's Trainers list with its trainers.
		static Phone OnTrainers(RunningServer server)
		{
			var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("trainers_id");
			Shows<TrainersPage>(phone);
			Assert.True(phone.WaitForText("Sam Carter"));
			return phone;
		}

		/// <summary>
		/// Flattens the days into one list. Until ItemsSource holds days it gives an empty list
		/// rather than throwing.
		/// </summary>
		static List<TimeSlot> Slots(Phone phone, TimeslotsPage page) =>
			phone.OnMain(() => (page.ListView.ItemsSource as IEnumerable<Day<TimeSlot>>)?.SelectMany(day => day).ToList() ?? new List<TimeSlot>());

		// Opens the slot starting at the given local time on the first day of next week that has one.
		static BookTimeslotPage OpenSlot(Phone phone, string fromTill)
		{
			phone.Tap(fromTill);
			var page = Shows<BookTimeslotPage>(phone);
			// Returns only once the page's content has loaded.
			Assert.True(phone.WaitForText("Book with SC"));
			return page;
		}

		/// <summary>
		/// NodaTime's general pattern: UTC, whole seconds, trailing Z. The store's starts_at is
		/// compared with it as text.
		/// </summary>
		static string Iso(NodaTime.Instant instant) => InstantPattern.General.Format(instant);

		[Fact]
		public void FindATrainerAndOpenTheProfileWithPackagesAndMessage()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("trainers_id");
			var trainers = Shows<TrainersPage>(phone);
			Assert.True(phone.WaitForText("Sam Carter"));
			// Jordan Lee is left out of this list, though the one-to-one class below offers them.
			Assert.Equal(new[] { "Priya Shah", "Sam Carter" }, phone.OnMain(() => trainers.ListView.ItemsSource.Cast<Member.Base.Api.Models.Serialize.Trainer.Index>().Select(t => t.Name).ToArray()));
			Assert.Null(phone.Find("Jordan Lee"));

			phone.Tap("Sam Carter");
			Shows<ProgressiveTrainerPage>(phone);
			Assert.True(phone.WaitForText("Level 3 Personal Trainer; Reformer Pilates"));
			Assert.True(phone.WaitFor(() => phone.Find("BUY") != null && phone.Find("BOOK") != null));
			phone.Tap("Message");
			var message = Shows<FeedbackPage>(phone);
			// 901 is also the trainer_id stored with Sam Carter's bookings.
			Assert.Equal(901, phone.OnMain(() => message.Trainer.Id));
			// The stack starts at the Trainers list, so Back returns to the profile.
			Assert.Equal(new[] { "TrainersPage", "ProgressiveTrainerPage", "FeedbackPage" }, Stack(phone));
			phone.Back();
			phone.Tap("BUY");
			var packages = Shows<TrainerServicePackagesPage>(phone);
			Assert.True(phone.WaitForText("Five Hours with Sam"));
			Assert.Single(phone.OnMain(() => packages.ListView.ItemsSource.Cast<object>()));

			// A trainer with no packages of their own offers booking only.
			phone.Back();
			// One Back leaves the packages, the next the profile.
			phone.Back();
			Shows<TrainersPage>(phone);
			phone.Tap("Priya Shah");
			Shows<ProgressiveTrainerPage>(phone);
			Assert.True(phone.WaitForText("Sports Therapist; Level 3 Personal Trainer"));
			Assert.True(phone.WaitFor(() => phone.Find("BUY") == null && phone.Find("BOOK") != null));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void BookATrainersSlotAndTheSlotIsNoLongerOffered()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			var slots = TrainerSlots(phone, "Sam Carter", "Personal Training");
			// Seven days of four free slots each: 28.
			Assert.True(phone.WaitFor(() => Slots(phone, slots).Count == 7 * 4));
			var slot = OpenSlot(phone, "09:00 - 10:00").TimeSlot;
			Assert.Equal(new[] { "TrainersPage", "ProgressiveTrainerPage", "TrainerActivitiesPage", "TimeslotsPage", "BookTimeslotPage" }, Stack(phone));

			phone.Tap("Book");
			Assert.Equal(phone.OnMain(() => Texts.BookTimeslotPage.SuccessfullBookingAlert.Text), Alert(phone));
			phone.Answer("OK");
			Shows<MySchedulePage>(phone);
			var booked = Assert.Single(Records(server, "appointments"));
			// Member 1, trainer 901, activity 1.
			Assert.Equal(new long?[] { 1, 901, 1 }, new[] { Store.Number(booked, "user_id"), Store.Number(booked, "trainer_id"), Store.Number(booked, "trainer_activity_id") });
			Assert.Equal(Iso(slot.Since), Store.Text(booked, "starts_at"));
			// My schedule lists the appointment in its week
			phone.Tap("NextPeriod");
			Assert.True(phone.WaitForText("Personal Training at TORBETOR Central"), phone.Screen());

			slots = TrainerSlots(phone, "Sam Carter", "Personal Training");
			// 28 - 1 = 27: only the booked slot is gone.
			Assert.True(phone.WaitFor(() => Slots(phone, slots).Count == 7 * 4 - 1), phone.Screen());
			Assert.DoesNotContain(Slots(phone, slots), free => free.Since == slot.Since);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void BookATrainerForALinkedMember()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			TrainerSlots(phone, "Sam Carter", "Personal Training", "Sam Morgan");
			OpenSlot(phone, "09:00 - 10:00");
			phone.Tap("Book");
			Assert.Equal(phone.OnMain(() => Texts.BookTimeslotPage.SuccessfullBookingAlert.Text), Alert(phone));
			var booked = Assert.Single(Records(server, "appointments"));
			// Only the linked member's id goes in client_ids, not the signed-in member's.
			Assert.Equal("[1201]", booked["client_ids"].ToJsonString());
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void TheLocationRollerReloadsTrainersAndPackagesForTheClubChosen()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTrainers(server);
			Choose(phone, "CEN", "TORBETOR Harbour");
			Assert.True(phone.WaitFor(() => phone.Find("Sam Carter") == null && phone.Find("Priya Shah") != null), phone.Screen());

			phone.OpenMenu();
			phone.Tap("packages_id");
			phone.Tap("personal_training_id");
			Shows<ServicePackagesPage>(phone);
			// At Harbour only Single PT Hour is listed; Five Hours with Sam comes back with
			// Central.
			Assert.True(phone.WaitFor(() => phone.Find("Single PT Hour") != null && phone.Find("Five Hours with Sam") == null), phone.Screen());
			Choose(phone, "HAR", "TORBETOR Central");
			Assert.True(phone.WaitFor(() => phone.Find("Single PT Hour") != null && phone.Find("Five Hours with Sam") != null), phone.Screen());
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AOneToOneClassFindsItsTrainerAndBooksWithThem()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("classes_id");
			Assert.True(phone.WaitForText("Gym Induction"));
			phone.Tap("Gym Induction");
			Shows<ProgressiveServicePage>(phone);
			Assert.True(phone.WaitForText("1 hours 0 mins | 1 attendees"));
			phone.Tap("BookButton");
			var slots = Shows<TimeslotsPage>(phone);
			phone.Tap("NextPeriod");
			// Seven days of two slots each: 14.
			Assert.True(phone.WaitFor(() => Slots(phone, slots).Count == 7 * 2));
			phone.Tap("11:00 - 12:00");
			var slot = Shows<BookTimeslotPage>(phone).TimeSlot;
			// For a one-to-one class the book button finds trainers, so tapping it leads to a
			// trainer list instead of booking.
			Assert.True(phone.WaitForText(phone.OnMain(() => Texts.BookTimeslotPage.BookButtonFindTrainers)));
			phone.Tap("Book");
			Shows<BookingTrainersPage>(phone);
			Assert.True(phone.WaitForText("Jordan Lee"));
			phone.Tap("Jordan Lee");
			Shows<ProgressiveBookingTrainerPage>(phone);
			Assert.True(phone.WaitForText("Indoor Cycling Instructor"));
			phone.Tap("BOOK");

			Assert.Equal(phone.OnMain(() => Texts.BookTimeslotPage.SuccessfullBookingAlert.Text), Alert(phone));
			phone.Answer("OK");
			Shows<MySchedulePage>(phone);
			var booked = Assert.Single(Records(server, "appointments"));
			// The trainer and activity come from the trainer picked, not from the class.
			Assert.Equal(new long?[] { 903, 5 }, new[] { Store.Number(booked, "trainer_id"), Store.Number(booked, "trainer_activity_id") });
			Assert.Equal(Iso(slot.Since), Store.Text(booked, "starts_at"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AOneToOneBookingThatCannotReachTheServerSaysItFailed()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("classes_id");
			Assert.True(phone.WaitForText("Gym Induction"));
			phone.Tap("Gym Induction");
			Shows<ProgressiveServicePage>(phone);
			phone.Tap("BookButton");
			var slots = Shows<TimeslotsPage>(phone);
			phone.Tap("NextPeriod");
			Assert.True(phone.WaitFor(() => Slots(phone, slots).Count == 7 * 2));
			phone.Tap("11:00 - 12:00");
			Shows<BookTimeslotPage>(phone);
			Assert.True(phone.WaitForText(phone.OnMain(() => Texts.BookTimeslotPage.BookButtonFindTrainers)));
			phone.Tap("Book");
			Assert.True(phone.WaitForText("Jordan Lee"));
			phone.Tap("Jordan Lee");
			Shows<ProgressiveBookingTrainerPage>(phone);
			Assert.True(phone.WaitForText("Indoor Cycling Instructor"));
			// Stopped only once the profile has loaded, so only the booking request fails.
			server.Stop();
			phone.Tap("BOOK");

			Assert.Equal(phone.OnMain(() => Texts.BookTimeslotPage.FailedBookingAlert.Text), Alert(phone));
			phone.Answer("OK");
			// A failed booking leaves the trainer's page in place.
			Shows<ProgressiveBookingTrainerPage>(phone);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void ASlotTakenMeanwhileIsRefusedAsTrainerUnavailableAndLeadsBackToTheTrainers()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			TrainerSlots(phone, "Sam Carter", "Personal Training");
			var slot = OpenSlot(phone, "12:00 - 13:00").TimeSlot;
			// Another member takes the slot in the store after the page opened, so the phone still
			// offers it as free.
			lock (server.Store.Sync)
				server.Store.Add("appointments", new JsonObject { ["user_id"] = 2L, ["trainer_id"] = 901L, ["trainer_activity_id"] = 1L, ["starts_at"] = Iso(slot.Since), ["ends_at"] = Iso(slot.Till) });

			phone.Tap("Book");
			Assert.Equal(phone.OnMain(() => Texts.BookTimeslotPage.Errors["trainer_activity_id"][ErrorType.TrainerUnavailable]), Alert(phone));
			phone.Answer("OK");
			Shows<TrainersPage>(phone);
			// The refusal resets navigation to the Trainers list alone.
			Assert.Single(Stack(phone));
			// Member 2's booking is the only one.
			Assert.Equal(2, Store.Number(Assert.Single(Records(server, "appointments")), "user_id"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void StartsOffTheBookingIntervalOrOffTheTrainersHoursAreRefused()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			TrainerSlots(phone, "Sam Carter", "Personal Training");
			var page = OpenSlot(phone, "09:00 - 10:00");

			// The club books in steps of 15 minutes: the phone says so and sends nothing.
			phone.OnMain(() => page.EmbeddedFrom.Time = new TimeSpan(9, 5, 0));
			phone.Tap("Book");
			// 15 fills the pattern's minutes.
			Assert.Equal(phone.OnMain(() => string.Format(Texts.BookTimeslotPage.ErrorMessagePattern, 15)), Alert(phone));
			phone.Answer("OK");

			// On the grid but not one of the trainer's hours: the server refuses it and the page stays.
			phone.OnMain(() => page.EmbeddedFrom.Time = new TimeSpan(9, 15, 0));
			phone.Tap("Book");
			Assert.Equal(phone.OnMain(() => Texts.BookTimeslotPage.Errors["starts_at"][ErrorType.SpareScheduleViolation]), Alert(phone));
			phone.Answer("OK");
			// Same instance: the page is not reopened or replaced.
			Assert.Same(page, Shows<BookTimeslotPage>(phone));
			// Neither attempt stored an appointment.
			Assert.Empty(Records(server, "appointments"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AnActivityNotOpenForBookingIsListedWithoutSlots()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			var page = TrainerSlots(phone, "Priya Shah", "Pilates One-to-One");
			Assert.True(phone.WaitForText("Nothing to show yet"));
			Assert.Empty(Slots(phone, page));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void SearchingTrainersListsThoseMatchingAndNoneForNoMatch()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = OnTrainers(server);

			// "injury" is in neither name, yet Priya Shah stays listed.
			phone.Type("Search trainers", "injury");
			Assert.True(phone.WaitFor(() => phone.Find("Sam Carter") == null));
			Assert.NotNull(phone.Find("Priya Shah"));

			phone.Type("Search trainers", "aquarobics");
			Assert.True(phone.WaitFor(() => phone.Find("Priya Shah") == null));
			// One name gone does not prove the list has finished, so the page settles before the
			// other absences are checked. An empty result must not show the load error.
			phone.Settle();
			Assert.Null(phone.Find("Sam Carter"));
			Assert.Null(phone.Find("We couldn't load your data."));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void OpenAClassAndStarItAndTheStarredListKeepsIt()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("classes_id");
			Shows<ServicesPage>(phone);
			Assert.True(phone.WaitFor(() => phone.Find("Spin Class") != null && phone.Find("Gym Induction") != null));
			// Personal Training is a trainer's activity, not a class.
			Assert.Null(phone.Find("Personal Training"));

			phone.Tap("Yoga Flow");
			Shows<ProgressiveServicePage>(phone);
			Assert.True(phone.WaitForText("1 hours 0 mins | 10 attendees"));
			// Starring writes a stars record for item 902 and member 1.
			phone.Tap("EmptyToolbarStarButton");
			Assert.True(phone.WaitFor(() => phone.Find("FilledToolbarStarButton") != null));
			var star = Assert.Single(Records(server, "stars"));
			Assert.Equal(902, Store.Number(star, "starrable_id"));
			Assert.Equal(1, Store.Number(star, "user_id"));

			phone.Back();
			Shows<ServicesPage>(phone);
			// On the list, the star button shows only starred classes.
			phone.Tap("EmptyToolbarStarButton");
			Assert.True(phone.WaitFor(() => phone.Find("Spin Class") == null));
			// Settles before checking that the starred one is still listed.
			phone.Settle();
			Assert.NotNull(phone.Find("Yoga Flow"));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void OpenAPackageAndReachItsPurchaseStep()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("packages_id");
			phone.Tap("personal_training_id");
			Shows<ServicePackagesPage>(phone);
			Assert.True(phone.WaitFor(() => phone.Find("Five Hours with Sam") != null && phone.Find("Single PT Hour") != null));
			Assert.Null(phone.Find("10 Class Pass"));

			// Counted before buying: tapping Buy must not add a held package by itself.
			var held = Records(server, "client_service_packages").Length;
			phone.Tap("Five Hours with Sam");
			var package = Shows<ProgressiveServicePackagePage>(phone);
			Assert.True(phone.WaitFor(() => phone.Find("£180.00") != null && phone.Find("Valid for: 10 weeks") != null));
			phone.Tap("Buy");

			// The purchase answers (the payment itself is the shop's): an alert, or a payment page on top.
			Assert.True(phone.WaitFor(() => phone.Dialogs.Count > 0 || phone.TopPage != package), phone.Screen());
			Assert.Equal(held, Records(server, "client_service_packages").Length);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void AServiceCategoryWithNothingToListShowsItsEmptyPage()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OpenMenu();
			phone.Tap("packages_id");
			phone.Tap("swimming_id");
			var page = Shows<ServicePackagesPage>(phone);
			// Waits for the title and a set ItemsSource, so the emptiness checked comes from a
			// finished load.
			Assert.True(phone.WaitFor(() => page.Title == "Swimming" && phone.OnMain(() => page.ListView.ItemsSource) != null));
			Assert.Empty(phone.OnMain(() => page.ListView.ItemsSource.Cast<object>()));
			Assert.Null(phone.Find("We couldn't load your data."));
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void PauseAChosenPeriodAndResumeAnInstalmentPackage()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			// Read anew on each call, so each check sees the record after the last change.
			JsonObject Unlimited() => Records(server, "client_service_packages").Single(package => Store.Id(package) == 2);

			phone.OpenMenu();
			phone.Tap("packages_id");
			phone.Tap("my_packages_id");
			Shows<ClientServicePackagesPage>(phone);
			Assert.True(phone.WaitFor(() => phone.Find("10 Class Pass") != null && phone.Find("Unlimited Monthly") != null));
			phone.Tap("Unlimited Monthly");
			Shows<ProgressiveClientServicePackagePage>(phone);

			phone.Tap("PAUSE");
			Assert.True(phone.WaitForText("You may pause this package for a maximum of 4 weeks"));
			// The period: the second start date offered, for two weeks
			phone.Tap("Change");
			var period = Shows<ClientServicePackagePausePage>(phone);
			var dates = phone.OnMain(() => period.StartDatePicker.Items.ToList());
			// Index 1 matches the second picker item chosen below.
			var start = phone.OnMain(() => period.Intent.PossiblePauseDates[1]).ToDateTimeUnspecified();
			// Tapping the current date opens the picker, and the answer picks the second date. "1"
			// to "2" below sets the weeks the same way.
			phone.Tap(dates[0]);
			phone.Answer(dates[1]);
			phone.Tap("1");
			phone.Answer("2");
			phone.Tap("UPDATE");
			var dayMonthYear = "dd/MM/yy";
			// Two weeks: start plus 14 days, shown as dd/MM/yy.
			Assert.True(phone.WaitForText($"From {start.ToString(dayMonthYear, CultureInfo.InvariantCulture)} until {start.AddDays(14).ToString(dayMonthYear, CultureInfo.InvariantCulture)}"), phone.Screen());

			phone.Tap("CONFIRM PAUSE");
			Assert.StartsWith("Package successfully paused", Alert(phone));
			var paused = Unlimited();
			Assert.Equal(start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), Store.Text(paused, "pause_start_on"));
			Assert.Equal(start.AddDays(14).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), Store.Text(paused, "pause_end_on"));
			// Two weeks of the four-week allowance are used.
			Assert.Equal(2, Store.Number(paused, "pause_allowance_used"));
			phone.Answer("Ok");
			Assert.True(phone.WaitFor(() => phone.Find("RESUME") != null));
			Assert.NotNull(phone.Find($"This package will be pause from {start.ToString(dayMonthYear, CultureInfo.InvariantCulture)} until {start.AddDays(14).ToString(dayMonthYear, CultureInfo.InvariantCulture)}"));

			phone.Tap("RESUME");
			Assert.Equal("Package successfully resumed", Alert(phone));
			// Resuming clears the pause and hands the allowance back.
			Assert.Null(Store.Text(Unlimited(), "pause_start_on"));
			Assert.Equal(0, Store.Number(Unlimited(), "pause_allowance_used"));
			phone.Answer("Ok");
			Assert.True(phone.WaitFor(() => phone.Find("PAUSE") != null));
			Assert.Empty(phone.Looper.Errors);
		}
	}
}
