/*
 * Gives the category detail page its localized title on top of the base intent page's setup,
 * taking the selected category as its intent.
 */
using System;

using App.Platform.Api;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages.Documents;
using App.Platform.Utils;
using App.Platform.Commands.Navigation;

using Xamarin.Forms;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.AnnouncementCategory;

namespace Member.Base.Pages.Announcement
{
    [Provides(typeof(AnnouncementCategoryPage))]
    public class AnnouncementCategoryPage : AsyncContentPageWithIntent<Api.Models.Serialize.AnnouncementCategory.Index>
    {
        protected override void SetupUI()
        {
            base.SetupUI();

            this.Title = this.Localization.AnnouncementCategoryPage.Title;
        }
    }
}
