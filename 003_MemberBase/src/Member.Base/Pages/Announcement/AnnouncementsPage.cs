/*
 * Lists the announcements of one category, filtered by the currently selected tags, the search
 * text and the starred toggle, with an optional read/unread filter applied locally. LoadPageAsync
 * fetches the list and caches it under the category id and the first current tag id. When the
 * fetch fails and offline mode is allowed, it reads that cache back instead. OnPageLoaded binds
 * the list through DoLocalFiltering. Tapping a text announcement opens AnnouncementPage; any other
 * kind is fetched in full and shown in PreviewPage, whose star and opened callbacks depend on
 * AnnouncementPage's static flags.
 */
using Member.Base.Api.Models.Serialize.Announcement;
using Member.Base.Api.Models.Serialize.AnnouncementCategory;
using Member.Base.Cells;

using App.Platform.Api;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Pages.Documents;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using App.Platform.Utils;

using Xamarin.Forms;

using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using PanCardView.Processors;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Announcements.Show;
using App.Platform.Forms;
using Newtonsoft.Json;
using SkiaSharp;
using Member.Base.Api.Models.Serialize.Tag;
using System.Linq;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Api.Controllers.Stats;
using Xamarin.Essentials;
using Member.Base.Api.Controllers.Tags;
using App.Platform;
using Microsoft.AppCenter.Crashes;

namespace Member.Base.Pages.Announcement
{
    [Provides(typeof(AnnouncementsPage))]
    public class AnnouncementsPage : AsyncStarredListViewPageWithIntent<Api.Models.Serialize.AnnouncementCategory.Index, AnnouncementCell>
    {
        /// <summary>
        /// Order the read filter button cycles through: All, then Read, then Unread, then back to
        /// All.
        /// </summary>
        protected enum ReadFilterStatusValues
        {
            All = 0,
            Read = 1,
            Unread = 2

        };
        protected Button ReadUnreadFilterButton { get; set; }
        protected ReadFilterStatusValues ReadFilterStatus = ReadFilterStatusValues.All;
        public List<Api.Models.Serialize.Announcement.Index> Announcements { get; set; }
        /// <summary>
        /// When set, only announcements whose SubTitle matches exactly are kept; null turns that
        /// filter off.
        /// </summary>
        public string SubTitle { get; set; }
        public static bool ShouldShowStarButtonInToolbar = true;
        public static bool ShouldShowReadFilterInToolbar = false;

        protected override void SetupUI()
        {
            base.SetupUI();

            this.Title = this.Localization.AnnouncementsPage.Title;
            this.SearchBar.Placeholder = this.Localization.AnnouncementsPage.SearchPlaceholder;
        }

        protected override async Task OnItemTapped(object item)
        {
            var model = item as Api.Models.Serialize.Announcement.Index;
            // A view is recorded for every tap, and a play is recorded as well for every non-text
            // kind.
            StatsController.TrackAnnouncementView(model.Id);
            if(model.Kind==Api.Models.Serialize.Announcement.Index.KindEnum.Text){
                new NavigationCommand<Api.Models.Serialize.Announcement.Index, AnnouncementPage>(this.Navigation).Execute(model);
            }else{
                StatsController.TrackAnnouncementPlay(model.Id);
                Show showModel = null;
                var response = await (new AnnouncementsController()).ShowAsync(model.Id);
                if (response.StatusCode == StatusCode.Success)
                {
                    showModel = response.Announcement;
                    Show.Save(showModel);
                }
                else
                {
                    // Unlike LoadPageAsync, this fallback reads the saved copy whether or not
                    // offline mode is allowed.
                    showModel = Show.Load(model.Id);
                }
                var previewPage = new PreviewPageIntent(){
                    Title = showModel?.Name,
                    Url = showModel?.Url,
                    AllowPDFSharing = Resolver.Resolve<Api.Configuration>().AllowPDFSharing
                };
                // The callbacks close over showModel, so the preview page reads and changes the
                // same object; ToggleStarred flips the local flag before sending the new value, so
                // IsStarred reflects it at once.
                if(AnnouncementPage.ShouldShowStarButtonInToolbar){
                    previewPage.IsStarred = (()=>{return showModel.Starred;});
                    previewPage.ToggleStarred = (async ()=>{
                        showModel.Starred = !showModel.Starred;
                        await (new StarsController()).StarAnnouncement(showModel.Id, showModel.Starred);
                    });
                }
                if(AnnouncementPage.ShouldShowReadFilterInToolbar){
                    previewPage.IsOpened = (()=>{return showModel.Opened;});
                    previewPage.SetOpened = (()=>{showModel.Opened = true;});
                }
                new NavigationCommand<PreviewPageIntent, PreviewPage>(this.Navigation).Execute(previewPage);
            }
        }

        protected override void SetupListViewHeader()
        {
            this.ListView.Header = this.SearchBar;
        }

        protected override async Task LoadPageAsync()
        {
            var request = this.PrepareRequest();
            var response = await (new AnnouncementsController()).IndexAsync(request);

            if (response.StatusCode == StatusCode.Success)
            {
                this.Announcements = response.Announcements;
                // The list is cached under the category id and the first current tag's id, the
                // same keys the offline branch uses to read it back.
                await Api.Models.Serialize.Announcement.Index.SaveAll(Announcements, this.Intent?.Id, Resolver.Resolve<Base.Services.IRuntimeSettingsService>().Tags.Current?.All.First().Id);
            }
            else
            {
                if (Resolver.Resolve<Api.Configuration>().AllowOfflineMode)
                {
                    this.Announcements = await Member.Base.Api.Models.Serialize.Announcement.Index.All(this.Intent?.Id, Resolver.Resolve<Base.Services.IRuntimeSettingsService>().Tags.Current?.All.First().Id);
                    var ignored = this.Announcements.Count;
                }
            }
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            this.ListView.ItemsSource = this.DoLocalFiltering();
        }

        protected virtual List<Api.Models.Serialize.Announcement.Index> DoLocalFiltering()
        {
            // Filters run in memory on the loaded list: Read keeps only opened items, Unread only
            // unopened ones and All every item, and the result is sorted by Name. Example: of
            // three items with one opened, Read gives one and Unread gives two.
            return (this.Announcements ?? new List<Api.Models.Serialize.Announcement.Index>())
                .Where(x => (x.SubTitle == this.SubTitle || this.SubTitle == null))
                .Where(x =>{
                    return ReadFilterStatus==ReadFilterStatusValues.All ? true : (ReadFilterStatus==ReadFilterStatusValues.Read ? x.Opened : !x.Opened);
                })
                .OrderBy(x => x.Name)
                .ToList();
        }

        protected virtual Api.Models.Announcements.Index.Request PrepareRequest()
        {
            var request = new Api.Models.Announcements.Index.Request()
            {
                UnifiedFilters = new Api.Models.Announcements.Index.Request.UnifiedFiltersHash
                {
                    CategoryIds = this.Intent?.Id,
                    TagIds = Resolver.Resolve<Base.Services.IRuntimeSettingsService>().Tags.Current?.All.Select(x => x.Id).ToList(),
                    Starred = this.ShowStarred,
                    Fulltext = this.SearchBar.Text,
                    Kind = null
                }
            };

            return request;
        }

        protected override void SetupToolbar()
        {
            // The base toolbar setup runs only when this page's star flag is set, so turning the
            // flag off skips it entirely.
            if(ShouldShowStarButtonInToolbar){
                base.SetupToolbar();
            }
            if (ShouldShowReadFilterInToolbar)
            {
                this.ReadUnreadFilterButton = new Button
                {
                    ClassId = "ReadFilterAllButton",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Each press advances the filter one step, sets the matching ClassId and then
                // calls Reload.
                this.ReadUnreadFilterButton.Command = new Command(x =>
                {
                    if (this.ReadFilterStatus == ReadFilterStatusValues.All)
                    {
                        this.ReadFilterStatus = ReadFilterStatusValues.Read;
                        this.ReadUnreadFilterButton.ClassId = "ReadFilterReadButton";
                    }
                    else if(this.ReadFilterStatus == ReadFilterStatusValues.Read){
                        this.ReadFilterStatus = ReadFilterStatusValues.Unread;
                        this.ReadUnreadFilterButton.ClassId = "ReadFilterUnreadButton";
                    }else{
                        this.ReadFilterStatus = ReadFilterStatusValues.All;
                        this.ReadUnreadFilterButton.ClassId = "ReadFilterAllButton";
                    }
                    this.Reload();
                });
                this.ToolbarElements.Add(this.ReadUnreadFilterButton);
            }
        }
    }
}
