/*
 * Shows a searchable list of announcement categories that can be filtered to starred ones. A
 * request is built from the search text, the intent's id and the starred toggle and sent to the
 * categories controller. A successful result is cached with SaveAll; a failed one falls back to
 * the cached list only when offline mode is allowed. AnnouncementCategories carries the result
 * from LoadPageAsync to OnPageLoaded, which binds it through DoLocalFiltering, and a tap opens the
 * category's page.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.AnnouncementCategories.Index;
using Member.Base.Api.Models.Serialize.AnnouncementCategory;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Cells;

using App.Platform.Api;
using App.Platform.Commands.Navigation;
using App.Platform.Ioc;

using Xamarin.Forms;

namespace Member.Base.Pages.Announcement
{
    [Provides(typeof(AnnouncementCategoriesPage))]
    public class AnnouncementCategoriesPage : AsyncStarredListViewPageWithIntent<Lookup, AnnouncementCategoryCell>
    {
        public List<Api.Models.Serialize.AnnouncementCategory.Index> AnnouncementCategories { get; set; }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();

            // With no intent the localized default title is used; otherwise the intent supplies
            // the title here and the club id in PrepareRequest.
            this.Title = this.Intent == null ? this.Localization.AnnouncementCategoriesPage.Title : this.Intent.Title;
            this.SearchBar.Placeholder = this.Localization.AnnouncementCategoriesPage.SearchPlaceholder;
        }

        protected override Task OnItemTapped(object item)
        {
            new NavigationCommand<Api.Models.Serialize.AnnouncementCategory.Index, AnnouncementCategoryPage>(this.Navigation).Execute(item as Api.Models.Serialize.AnnouncementCategory.Index);
            // Navigation is started synchronously, so an already completed task is handed back.
            return Task.FromResult(default(bool));
        }

        protected override void SetupListViewHeader()
        {
            this.ListView.Header = this.SearchBar;
        }

        protected override async Task LoadPageAsync()
        {
            var request = this.PrepareRequest();
            var response = await (new AnnouncementCategoriesController()).IndexAsync(request);

            if (response.StatusCode == StatusCode.Success)
            {
                this.AnnouncementCategories = response.AnnouncementCategories;
                await Api.Models.Serialize.AnnouncementCategory.Index.SaveAll(AnnouncementCategories);
            }
            else
            {
                // On failure the field keeps its previous value unless offline mode is allowed, in
                // which case it is replaced by the locally saved categories.
                if (Resolver.Resolve<Api.Configuration>().AllowOfflineMode)
                {
                    AnnouncementCategories = await Member.Base.Api.Models.Serialize.AnnouncementCategory.Index.All();
                    var ignored = AnnouncementCategories.Count;
                }
            }
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            this.ListView.ItemsSource = this.DoLocalFiltering();
        }

        protected virtual List<Api.Models.Serialize.AnnouncementCategory.Index> DoLocalFiltering()
        {
            // A null list binds as an empty list rather than null.
            return this.AnnouncementCategories ?? new List<Api.Models.Serialize.AnnouncementCategory.Index>();
        }

        protected virtual Api.Models.AnnouncementCategories.Index.Request PrepareRequest()
        {
            // The club filter uses a lifted comparison: an intent id of 5 gives ClubId 5, while an
            // id of -1 or a missing intent compares as false and sends null. Disabled and overall
            // categories are excluded and results are sorted by priority.
            var request = new Api.Models.AnnouncementCategories.Index.Request()
            {
                UnifiedFilters = new Api.Models.AnnouncementCategories.Index.Request.UnifiedFiltersHash
                {
                    Fulltext = this.SearchBar.Text,
                    ClubId = (this.Intent?.Id >= 0) ? this.Intent.Id : (long?)null,
                    IsOverallCategory = false,
                    Starred = this.ShowStarred,
                    Disabled = false
                },
                UnifiedSorting = new Api.Models.AnnouncementCategories.Index.Request.UnifiedSortingHash()
                {
                    Priority = true
                }
            };

            return request;
        }
    }
}
