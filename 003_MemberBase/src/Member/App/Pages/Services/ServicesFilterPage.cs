/*
 * Lets the member pick a service and hands the choice back to the caller. Tapping a row passes
 * that service to Callback and pops the page, and the Clear toolbar button does the same with
 * null. The list comes from ServicesController.IndexAsync. Its filters are the search text, the
 * starred toggle, ActivityCategory and the current service category and location from runtime
 * settings. A category change in the bottom toolbar calls Reload, so the next request picks up the
 * new current category.
 */
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.ActivityCategory;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.Api.Models.Serialize.ServiceCategory;
using Member.Base.Api.Models.Serialize.Tag;
using Member.Base.Api.Models.Services.Index;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Services;
using Member.Base.Views;
using App.Platform.Api;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Ioc = App.Platform.Ioc;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Member.Base.Api.Models.Serialize.MobileApplicationSection;
using App.Platform;
using Member.Base.Views.BottomToolbars;
using FFImageLoading;

namespace Member.Base.Pages.Services {
	[Provides(typeof(ServicesFilterPage))]
	public class ServicesFilterPage : AsyncStarredListViewPage<ServiceCell> {
		public Api.Models.Serialize.ActivityCategory.Index ActivityCategory { get; set; }
		/// <summary>
		/// The callback receives null when the member presses Clear.
		/// </summary>
		public Action<Api.Models.Serialize.Service.Index> Callback { get; set; }

		public override void UpdateView() {
			Title = Localization.ServicesPage.Title;

			SearchBar.Placeholder = Localization.ServicesPage.SearchPlaceholder;

			base.UpdateView();
		}

        protected override void SetupControls() {
            base.SetupControls();

            BottomToolbar = new ServiceCategoryAndLinkedClientsBottomToolbar(Section.Classes) {
                OnServiceCategoryChanged = () => {
                    Reload();
                }
            };

            ToolbarLocationsButton = GetToolbarLocationsButton(false);
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            UpdateView();
        }

		protected override Task OnItemTapped(Object item) {
			// The `as` cast yields null for an item that is not a service Index, and the callback
			// then gets null.
			Callback?.Invoke(item as Api.Models.Serialize.Service.Index);
			// The pop is not awaited, so the method returns while navigation is still in progress.
			Navigation.PopAsync();
			return Task.FromResult(false);
		}

		protected override void SetupListViewHeader() {
			ListView.Header = SearchBar;
		}

		protected override async Task LoadPageAsync() {
			var request = PrepareRequest();
			var response = await new ServicesController().IndexAsync(request);
			// On a non-OK response the current list is left as it was and no failure is reported.
			if (response.StatusCode == StatusCode.OK) {
				ListView.ItemsSource = response.Services;
			}
		}

        protected override void SetupToolbar() {
            var toolbarButtons = ToolbarElements;

			Xamarin.Forms.Button filterButton = new Xamarin.Forms.Button {
				ClassId = "ToolbarRectangleButton",
				Text = Localization.FeedbackPage.Clear,
				Command = new Command(() => {
					// The null item makes the callback clear the selection and close the page.
					OnItemTapped(null);
				})
			};

			// The button is added before base.SetupToolbar runs on the same ToolbarElements
			// collection.
			toolbarButtons.Add(filterButton);

            base.SetupToolbar();
        }

        /// <summary>
        /// The request is rebuilt on every load, so it always uses the current search text, starred
        /// state and runtime category and location, sorted by name.
        /// </summary>
        protected virtual Request PrepareRequest() {
            var request = new Request {
                UnifiedFilters = new Request.UnifiedFiltersHash {
                    Starred = ShowStarred,
                    ActivityCategoryId = ActivityCategory?.Id,
                    ServiceCategoryId = Ioc.Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.Id,
                    Fulltext = SearchBar.Text,
                    LocationId = Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations.Current?.RealId
                },
                UnifiedSorting = new Request.UnifiedSortingHash {
                    Name = true
                }
            };
            return request;
        }
	}
}
