/*
 * Shows an announcement's subtitle next to an arrow image, with the text uppercased when UIConfig
 * is set to do so.
 */
namespace Member.Base.Cells
{
    using App.Platform.Forms;
    using App.Platform.Ioc;
    using Member.Base.Api.Models.Serialize.Announcement;
    using Xamarin.Forms;

    [Provides(typeof(AnnouncementSubtitleCell))]
    public class AnnouncementSubtitleCell : App.Platform.Forms.ViewCell
    {
        /// <summary>
        /// Unlike AnnouncementCell, this has no star button; the layout is just the label and the
        /// arrow.
        /// </summary>
        protected override void SetupUI()
        {
            this.NameLabel = new Label();
            this.View = new StackLayout
            {
                Children =
                {
                    this.NameLabel, this.GetArrowImage()
                }
            };
        }

        protected override void OnModelUpdated(object model)
        {
            var announcement = model as Index;
            this.NameLabel.Text = UIConfig.ToUpperIfConfigured(announcement.SubTitle);
        }
    }
}
