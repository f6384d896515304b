/*
 * Lists service packages for the current service category and location, with a search bar as the
 * list header, and opens either the member's own packages or a package's detail page on tap.
 * LoadPageAsync builds its filter through PrepareRequest, which subclasses can override, and
 * fetches the packages. It replaces the list only when the package Ids differ from those already
 * shown. UpdateView takes the title from the current category, and OnAppearing re-runs it on later
 * visits.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models.ServicePackages.Index;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Services;
using Xamarin.Forms;

namespace Member.Base.Pages.ServicePackage
{
	public class BaseServicePackagesPage : AsyncBaseListViewPage<ServicePackageCell>
	{
		private bool _isInitialized = false;

		public override void UpdateView()
		{
			Title = Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.NameInMemberApp ?? Localization.ServicePackagesPage.Title;
			SearchBar.Placeholder = Localization.ServicePackagesPage.SearchPlaceholder;
			base.UpdateView();
		}

		/// <summary>
		/// Packages already subscribed to open the member's own package list; others open a detail
		/// page seeded with the Id, the subscribable flag and the list model itself.
		/// </summary>
		protected override Task OnItemTapped(object item)
		{
			var model = item as Api.Models.Serialize.ServicePackage.Index;

			if (model.Subscribed == true)
			{
				new PushNavigationCommand<ClientServicePackagesPage>(Navigation, null).Execute(null);
			}
			else
			{
				new PushNavigationCommand<ServicePackagePage>(Navigation,
				page => { page.ModelId = model.Id;
					page.Subscribable = model.Subscribable;
					page.Index = model;
				}).Execute(null);
			}

			return Task.FromResult(false);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The first appearance only marks the page initialized; each later return recomputes
			// the title and placeholder from the current service category.
			if (_isInitialized)
			{
				UpdateView();
			}

			_isInitialized = true;
		}

		protected override void SetupListViewHeader()
		{
			ListView.Header = SearchBar;
		}

		protected override async Task LoadPageAsync()
		{
			var request = PrepareRequest();
			var response = await new ServicePackagesController().IndexAsync(request);

			// A non-zero status counts as failure and leaves the current list untouched.
			if (response.StatusCode != 0)
			{
				OnPageFailed();
				return;
			}

			// Items are compared in order by Id only: shown [3, 5] against received [3, 5] keeps
			// the existing source, while [5, 3] or [3, 5, 7] replaces it.
			var currentItems = ListView.ItemsSource?.Cast<Api.Models.Serialize.ServicePackage.Index>().ToArray();
			if (currentItems != null && currentItems.SequenceEqual(response.ServicePackages, new ItemComparer()))
				return;


			ListView.ItemsSource = response.ServicePackages;
		}

		private class ItemComparer : IEqualityComparer<Api.Models.Serialize.ServicePackage.Index>
		{
			public bool Equals(Api.Models.Serialize.ServicePackage.Index x, Api.Models.Serialize.ServicePackage.Index y)
			{
				return x.Id == y.Id;
			}

			public int GetHashCode(Api.Models.Serialize.ServicePackage.Index obj)
			{
				return obj.GetHashCode();
			}
		}

		/// <summary>
		/// The search text, the current category Id (null when no category is current) and the
		/// current location's RealId filter the request, and results are sorted by position.
		/// </summary>
		protected virtual Request PrepareRequest()
		{
			return new Request
			{
				UnifiedFilters = new Request.UnifiedFiltersHash
				{
					Fulltext = SearchBar.Text,
					ServiceCategoryId = Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.Id,
					LocationId = Resolver.Resolve<IRuntimeSettingsService>().Locations.Current.RealId,
				},
				UnifiedSorting = new Request.UnifiedSortingHash
				{
					Position = true
				}
			};
		}
	}
}
