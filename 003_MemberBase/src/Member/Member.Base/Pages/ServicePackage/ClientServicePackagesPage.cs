/*
 * Lists the current linked client's service packages, grouped by the local date on which each was
 * assigned, with newer entries first. LoadPageAsync fetches them using the filter from the
 * overridable PrepareRequest and groups the results into Day sections. Tapping an entry opens its
 * detail page by Id. The bottom toolbar reloads the list when the booking client changes and
 * navigates to ServicePackagesPage when the service category changes.
 */
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms.Controls.PickerView;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models;
using Member.Base.Api.Models.ClientServicePackages.Index;
using Member.Base.Api.Models.Serialize;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Extensions;
using Member.Base.Headers;
using Member.Base.Headers.GroupingCollections;
using Member.Base.Services;
using Member.Base.Views.BottomToolbars;
using NodaTime;
using Xamarin.Forms;
using MobileApplicationSection = Member.Base.Api.Models.Serialize.MobileApplicationSection;

namespace Member.Base.Pages.ServicePackage
{
	[Provides(typeof(ClientServicePackagesPage))]
	public class ClientServicePackagesPage : AsyncBaseListViewPage<ClientServicePackageCell>
	{
		/// <summary>
		/// Passed as the status filter; it keeps its default value unless a subclass assigns it.
		/// </summary>
		protected Request.UnifiedFiltersHash.StatusEnum _statuses;

		protected override void SetupUI()
		{
			base.SetupUI();

			Title = Localization.ClientServicePackagesPage.Title;
		}

		protected override void SetupControls()
		{
			base.SetupControls();

			BottomToolbar = new ServiceCategoryAndLinkedClientsBottomToolbar(MobileApplicationSection.Section.Products)
			{
				OnServiceCategoryChanged = () => new DetailNavigationCommand<ServicePackagesPage>().Execute(null),
				OnBookingClientChanged = client => Reload()
			};

			// Matches the 25-unit height of each TextHeader group header.
			ListView.GroupHeaderHeight = 25;
			ListView.HasUnevenRows = true;
			ListView.IsGroupingEnabled = true;
			ListView.GroupHeaderTemplate = new DataTemplate(() => new TextHeader { Height = 25 });
		}

		protected override Task OnItemTapped(object item)
		{
			new PushNavigationCommand<ClientServicePackagePage>(Navigation,
			page => {
				page.ModelId = (item as Api.Models.Serialize.ClientServicePackage.Index).Id;
			}).Execute(null);

			return Task.FromResult(false);
		}

		protected override async Task LoadPageAsync()
		{
			var request = PrepareRequest();
			var response = await new ClientServicePackagesController().IndexAsync(request);

			// On a non-zero status the list keeps whatever it showed before.
			if (response.StatusCode == 0)
			{
				// Items are ordered by the combined AssignedAt and Id text, then reversed, then
				// grouped by the local calendar date of AssignedAt; each group becomes a Day keyed
				// by that date.
				ListView.ItemsSource = response.ClientServicePackages.OrderBy(x => $"{x.AssignedAt}.{x.Id}").Reverse()
					.GroupBy(x => x.AssignedAt.ToLocal().Date)
					.Select(grouping => new Day<Api.Models.Serialize.ClientServicePackage.Index>(grouping.Key, grouping));
			}
		}

		protected virtual Request PrepareRequest()
		{
			return new Request
			{
				UnifiedFilters = new Request.UnifiedFiltersHash
				{
					TargetClientId = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current.Id,
					Status = _statuses,
					Refunded = false,
				}
			};
		}

		protected override void SetupToolbar()
        {
            base.SetupToolbar();

			// Adds a bold check-mark circle button after the base toolbar elements.
			ToolbarElements.Add(new Button()
			{
				Text = "✓",
				FontAttributes = FontAttributes.Bold,
				StyleClass = new string[] { "ToolbarLayoutButtonToolbarCircleButton" },
				ClassId = "ToolbarCircleButton",
				StyleId = "ToolbarCircleButton"
			});
        }
	}
}
