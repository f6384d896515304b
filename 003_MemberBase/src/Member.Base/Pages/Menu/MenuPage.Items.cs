using System.Collections.Generic;
using System.Linq;
using Member.Base.Api.Models.Serialize.MobileApplicationSection;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Home;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Trainers;
using Section = Member.Base.Api.Models.Serialize.MobileApplicationSection.Section;

namespace Member.Base.Pages.Menu
{
	public partial class MenuPage
	{
		/// <summary>The menu's rows, in order; items the club's settings leave out are not in it.</summary>
		public List<Item> Items { get; protected set; }

		/// <summary>Fills the menu: home, the schedules, trainers, classes, packages, shop, my development and feedback.</summary>
		protected virtual void SetupMenuItems()
		{
			// If no timetable item comes back, a plain club schedule entry is used, so the
			// schedule always appears in the menu.
			var scheduleItem = PageItemWithServiceCategories<ClubSchedulePage>(Section.Timetable, Localization.SchedulePage.ClubScheduleTitle)
				?? new PageItem<ClubSchedulePage>(null) { Title = Localization.SchedulePage.ClubScheduleTitle };

			// Entries that come back null are dropped, so the order stays fixed but the list may
			// be shorter than the ten rows written here.
			Items = new List<Item>
			{
				new PageItem<HomePage>(null) { Title = Localization.HomePage.Title, InitialClassId = "Current" },
				scheduleItem,
				new PageItem<MySchedulePage>(null) { Title = Localization.SchedulePage.MyScheduleTitle },
				PageItemWithServiceCategories<TrainersPage>(Section.Trainers, Localization.TrainersPage.Title),
				PageItemWithServiceCategories<ServicesPage>(Section.Classes, Localization.ServicesPage.Title),
				PageItemWithServiceCategories<ServicePackagesPage>(Section.Products, Localization.ServicePackagesPage.Title),
				new PageItem<ClientServicePackagesPage>(null) { Title = Localization.ClientServicePackagesPage.Title },
				SetupShopItem(),
				SetupMyDevelopmentItem(),
				new PageItem<FeedbackPage>(null) { Title = Localization.FeedbackPage.Title },
			}.Where(item => item != null).ToList();

			List.ItemsSource = Items;
		}
	}
}
