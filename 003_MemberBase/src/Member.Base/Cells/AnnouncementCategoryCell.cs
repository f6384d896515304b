/*
 * Shows an announcement category's title, upper-cased when configured, beside an arrow image in a
 * list cell.
 */
using App.Platform.Ioc;
using Xamarin.Forms;

namespace Member.Base.Cells
{
    [Provides(typeof(AnnouncementCategoryCell))]
    public class AnnouncementCategoryCell : App.Platform.Forms.ViewCell
    {
        protected override void SetupUI()
        {
            NameLabel = new Label();

            View = new StackLayout()
                .WithChildren(NameLabel, GetArrowImage());
        }

        protected override void OnModelUpdated(object model)
        {
            // The model must be an announcement category index, because any other type becomes
            // null and the next line then throws.
            Api.Models.Serialize.AnnouncementCategory.Index announcementCategory = model as Api.Models.Serialize.AnnouncementCategory.Index;
            NameLabel.Text = UIConfig.ToUpperIfConfigured(announcementCategory.Title);
            View.StyleId = announcementCategory.Title;
        }
    }
}
