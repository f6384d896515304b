/*
 * Builds the side menu: a list of Item rows drawn with MenuCell, where tapping a row runs its
 * Command, with an optional version label below. SetupControls creates the list and label and
 * SetupLayout places them, so the controls must exist before layout runs. The protected helpers
 * build menu items from runtime settings resolved through Resolver: a service-category item per
 * app section, a grouped development item and a shop item grouped by product type. Each helper
 * returns null when it has nothing to show and a direct item when it has one entry. Otherwise it
 * returns a submenu that opens an overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using Member.Base.Api;
using Member.Base.Api.Models.Serialize.MobileApplicationSection;
using Member.Base.Api.Models.Serialize.MobileApplicationWorkout;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Shop;
using Member.Base.Pages.Stopwatch;
using Member.Base.Pages.Workouts;
using Member.Base.Services;
using Xamarin.Forms;
using Index = Member.Base.Api.Models.Serialize.MobileApplicationWorkout.Index;
using Button = Member.Base.Api.Models.Serialize.MobileApplicationWorkout.Button;
using Section = Member.Base.Api.Models.Serialize.MobileApplicationSection.Section;
using SectionIndex = Member.Base.Api.Models.Serialize.MobileApplicationSection.Index;
using TypeEnum = Member.Base.Api.Models.ContentProviderCategories.Index.Request.UnifiedFiltersHash.TypeEnum;

namespace Member.Base.Pages.Menu
{
	[Provides(typeof(MenuPage))]
	public partial class MenuPage : AsyncContentPage
	{
		public Xamarin.Forms.ListView List { get; set; }
		public Label VersionLabel { get; set; }

		public MenuPage()
		{
			Title = "Menu";

			// Only iOS gets an icon image for the menu page.
			if (Device.RuntimePlatform == Device.iOS)
				IconImageSource = "menu_button";
		}

		protected override void SetupControls()
		{
			List = new App.Platform.Forms.Controls.ListView();
			SetupMenuItems();
			// Every row must be an Item, and its Command runs with a null parameter.
			List.ItemTapped += (sender, e) => {
				var menuItem = (Item)e.Item;
				menuItem.Command.Execute(null);
			};

			List.ItemTemplate = new DataTemplate(typeof(MenuCell));
			List.SeparatorVisibility = SeparatorVisibility.None;

			// SetupLayout repeats this check, and VersionLabel stays null when it is false.
			if (ShowVersion())
			{
				VersionLabel = new Label { StyleClass = new[] { "Version" }, ClassId = "Version", Text = string.Format(Localization.MenuPage.VersionLabelFormat, Resolver.Resolve<Configuration>().Version) };
				var baseUrl = Resolver.Resolve<Configuration>().BaseUrl;
				// A base URL containing "staging" or "ngrok" gets " - DEMO" appended after the
				// formatted version text.
				if (baseUrl.Contains("staging") || baseUrl.Contains("ngrok"))
					VersionLabel.Text += " - DEMO";
			}
		}

		protected override void SetupLayout()
		{
			var layout = new StackLayout();
			layout.Children.Add(List);

			Content = layout;

			// The label goes into its own StackLayout with ClassId "Version" below the list.
			if (ShowVersion())
			{
				(Content as StackLayout).Children.Add(new StackLayout { ClassId = "Version", Children = { VersionLabel } });
			}
		}

		/// <summary>
		/// Subclasses override this to hide the version label.
		/// </summary>
		protected virtual bool ShowVersion() => true;

		/// <summary>
		/// Returns a menu item for the service categories configured for the given section. No
		/// sections or no categories give null. Exactly one category gives a direct page item,
		/// unless useSubmenuItemOnly is true. Otherwise the result is a submenu with one entry per
		/// category, titled by NameInMemberApp. Each choice's navigation callback stores its
		/// category as the current one in IRuntimeSettingsService.
		/// </summary>
		protected Item PageItemWithServiceCategories<TPage>(Section section, string title, bool useSubmenuItemOnly = false) where TPage : Page
		{
			Item menuItem = null;
			var sections = Resolver.Resolve<IRuntimeSettingsService>().AppSettings.Sections;			
			if (sections != null)
			{
				var serviceCategories = sections.FirstOrDefault(x => x.Section == section)?.ServiceCategories;
				if (serviceCategories?.Count > 0)
				{
					// Example: two categories, or one category with useSubmenuItemOnly true, fall
					// through to the submenu branch.
					if (serviceCategories.Count == 1 && !useSubmenuItemOnly)
					{
						var serviceCategory = serviceCategories.First();

						// The callback ignores the page and sets the shared current category
						// instead.
						return new PageItem<TPage>(page => Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = serviceCategory)
						{
							Title = title
						};
					}
					else
					{
						// Cancelling the overlay restores the menu cell's previous state.
						menuItem = new SubmenuItem(() => MenuCell.RestorePreviousState())
						{
							Title = title,
							Entries = serviceCategories.Select(x => new Views.Submenu.SubmenuItem
							{
								Title = x.NameInMemberApp,
								Command = new DetailNavigationCommand<TPage>(page => Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = x),
							}).ToList()
						};
					}
				}
				else
					return null;
			}

			return menuItem;
		}

		/// <summary>
		/// Builds the workouts, announcements and stopwatch entries, each gated by the matching
		/// button in the app settings' Workouts list. A missing button counts as visible, because
		/// null?.Visible != false is true. Only an explicit false hides an entry.
		/// </summary>
		protected SubmenuItem SetupMyDevelopmentItem()
		{
			var entries = new List<Views.Submenu.SubmenuItem>();
			var appSettingResponse = Resolver.Resolve<IRuntimeSettingsService>().AppSettings;
			var session = Resolver.Resolve<IRuntimeSettingsService>().Session;
			Index workoutsButton = appSettingResponse.Workouts?.Where(x => x?.Button == Button.Workouts).FirstOrDefault();
			Index mediaFileButton = appSettingResponse.Workouts?.Where(x => x?.Button == Button.MediaFiles).FirstOrDefault();
			Index stopwatchButton = appSettingResponse.Workouts?.Where(x => x?.Button == Button.Stopwatch).FirstOrDefault();

			if (workoutsButton?.Visible != false)
			{
				// The workouts intent carries the current club id, or -1 when there are no club
				// settings, and the configured button title.
				entries.Add(new Views.Submenu.SubmenuItem
				{
					Title = Localization.WorkoutsPage.Title,
					Command = new DetailNavigationCommand<WorkoutCategoriesPage>(page => page.SetIntent(new Api.Models.Serialize.Club.Lookup { Id = session.CurrentClubSettings?.Id ?? -1, Title = workoutsButton?.Title }))
				});
			}

			if (mediaFileButton?.Visible != false)
			{
				// Announcements always use id -1, with the configured button title.
				entries.Add(new Views.Submenu.SubmenuItem
				{
					Title = Localization.AnnouncementsPage.Title,
					Command = new DetailNavigationCommand<AnnouncementCategoriesPage>(page => page.SetIntent(new Api.Models.Serialize.Club.Lookup { Id = -1, Title = mediaFileButton?.Title }))
				});
			}

			if (stopwatchButton?.Visible != false)
			{
				entries.Add(new Views.Submenu.SubmenuItem
				{
					Title = Localization.StopwatchPage.Title,
					Command = new DetailNavigationCommand<StopwatchPage>()
				});
			}

			// With no visible entries the menu leaves this item out.
			if (!entries.Any())
				return null;

			// One entry becomes a plain item with that entry's title and command. The initializer
			// replaces the overlay command, so a tap navigates directly, and Entries stays empty.
			if (entries.Count == 1)
				return new SubmenuItem(() => MenuCell.RestorePreviousState()) { Title = entries.First().Title, Command = entries.First().Command };

			return new SubmenuItem(() => MenuCell.RestorePreviousState())
			{
				Title = Localization.MenuPage.MyDevelopmentButton,
				Entries = entries
			};
		}

		/// <summary>
		/// Builds the shop item from session.ProductTypes, with one entry per recognised type in
		/// list order. Unknown types are skipped and repeated types give repeated entries. Null
		/// ProductTypes or no recognised types give null. A single entry collapses to a direct item
		/// that uses the shop title.
		/// </summary>
		protected SubmenuItem SetupShopItem()
		{
			// This submenu is built without the RestorePreviousState cancel action that the other
			// helpers pass.
			var shop = new SubmenuItem
			{
				Title = Localization.ShopCategoriesPage.Title,
				Entries = new List<Views.Submenu.SubmenuItem>()
			};

			var session = Resolver.Resolve<IRuntimeSettingsService>().Session;
			if (session.ProductTypes == null)
				return null;

			foreach (var productType in session.ProductTypes)
			{
				switch (productType)
				{
					case TypeEnum.Program:
						shop.Entries.Add(new Views.Submenu.SubmenuItem
						{
							Title = Localization.ShopCategoriesPage.TitleProgram,
							Command = GetShopNavigationCommand(Localization.ShopCategoriesPage.TitleProgram, TypeEnum.Program),
						});
						break;
					case TypeEnum.Workout:
						shop.Entries.Add(new Views.Submenu.SubmenuItem
						{
							Title = Localization.ShopCategoriesPage.TitleWorkout,
							Command = GetShopNavigationCommand(Localization.ShopCategoriesPage.TitleWorkout, TypeEnum.Workout),
						});
						break;
					case TypeEnum.Merchandise:
						shop.Entries.Add(new Views.Submenu.SubmenuItem
						{
							Title = Localization.ShopCategoriesPage.TitleMerchandise,
							Command = GetShopNavigationCommand(Localization.ShopCategoriesPage.TitleMerchandise, TypeEnum.Merchandise),
						});
						break;
					case TypeEnum.Video:
						shop.Entries.Add(new Views.Submenu.SubmenuItem
						{
							Title = Localization.ShopCategoriesPage.TitleVideo,
							Command = GetShopNavigationCommand(Localization.ShopCategoriesPage.TitleVideo, TypeEnum.Video),
						});
						break;
					default:
						break;
				}
			}

			if (!shop.Entries.Any())
				return null;

			if (shop.Entries.Count == 1)
				return new SubmenuItem() { Title = shop.Title, Command = shop.Entries.First().Command };

			return shop;
		}

		/// <summary>
		/// Navigates to ShopCategoriesPage after setting its title, its product type and the shared
		/// shop intent.
		/// </summary>
		private ICommand GetShopNavigationCommand(string title, TypeEnum type)
		{
			return new DetailNavigationCommand<ShopCategoriesPage>(p =>
			{
				p.Title = title;
				p.Type = type;
				p.SetIntent(BaseShopPage.ShopIntent);
			});
		}
	}
}
