/*
 * Lists one announcement per distinct subtitle within a category and opens the announcements page
 * for the tapped subtitle. LoadPageAsync gets its request from PrepareRequest, fetches
 * announcements through AnnouncementsController and binds a de-duplicated, sorted list to the
 * ListView. OnItemTapped passes the same category to the next page and hands it the tapped
 * subtitle.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Media.Abstractions;
using App.Platform.Api;
using Member.Base.Pages;
using Member.Base.Cells;
using Member.Base.Api.Models.Tags;
using Member.Base.Api.Models.Announcements;
using Member.Base.Api.Models.Serialize.Announcement;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Media;
using System.Linq;
using Member.Base.Services;
using App.Platform.Providers;
using App.Platform.Commands.Navigation;

namespace Member.Base.Pages.Announcement
{
    [Provides(typeof(AnnouncementSubtitlesPage))]
    public class AnnouncementSubtitlesPage : AsyncStarredListViewPage<AnnouncementSubtitleCell>
    {
        public Api.Models.Serialize.AnnouncementCategory.Index AnnouncementCategory { get; set; }

        protected override void SetupUI ()
        {
            Title = Localization.AnnouncementsPage.Title;

            base.SetupUI ();
        }

        protected override Task OnItemTapped(object item) 
		{
			var intent = AnnouncementCategory;

			// The lambda receives the target page and copies the tapped announcement's SubTitle
			// onto it before the navigation runs with the category as intent.
			new NavigationCommand<Api.Models.Serialize.AnnouncementCategory.Index, AnnouncementsPage>(Navigation, null, true).WithCustomLambda((x) => {
				x.SubTitle = (item as Api.Models.Serialize.Announcement.Index).SubTitle;
			}).Execute(intent);

			return Task.FromResult(false);
		}

		protected override async Task LoadPageAsync()
		{
			var request = PrepareRequest();
			var response = await (new AnnouncementsController()).IndexAsync(request);

			if (response.StatusCode == StatusCode.Success) {
				// Grouping by SubTitle and keeping the first of each group leaves one announcement
				// per subtitle. For example, subtitles [B, A, B] become [A, B]. A non-success
				// status leaves ItemsSource as it was.
				ListView.ItemsSource = response.Announcements.GroupBy(x => x.SubTitle).Select(x => x.First()).OrderBy(x => x.SubTitle).ToList();
			}
		}

		protected virtual Api.Models.Announcements.Index.Request PrepareRequest() {
			var request = new Api.Models.Announcements.Index.Request {
				UnifiedFilters = new Api.Models.Announcements.Index.Request.UnifiedFiltersHash {
					CategoryIds = AnnouncementCategory?.Id,
					Starred = ShowStarred,
					Kind = null
				}
			};

			return request;
		}
    }
}
