/*
 * Shows an announcement as a name label and a star toggle button. The button sits inside a loading
 * layout, which shows progress while the star change is being sent. OnModelUpdated fills the label
 * and picks the starred or unstarred styling from the Index model. StarButtonClick flips the flag,
 * sends it through StarsController, then reapplies the styling through the same UpdateStyles
 * method.
 */
namespace Member.Base.Cells
{
    using App.Platform;
    using App.Platform.Forms;
    using App.Platform.Ioc;
    using Member.Base.Api;
    using Member.Base.Api.Models.Serialize.Announcement;
    using Member.Base.Api.Models.Stars.Touch;

    using Xamarin.Forms;

    [Provides(typeof(AnnouncementCell))]
    public class AnnouncementCell : App.Platform.Forms.ViewCell
    {
       public Button StarButton { get; set; }
       public App.Platform.Forms.Controls.LoadingStackLayout LoadingLayout { get; set; }

        /// <summary>
        /// StarButton is nested inside LoadingLayout so that StarButtonClick can wait on the
        /// request through that layout.
        /// </summary>
        protected override void SetupUI()
        {
            this.NameLabel = new Label();
            this.StarButton = new Button
            {
                Command = new Command(this.StarButtonClick)
            };

            this.View = new StackLayout
            {
                Children =
                {
                    this.NameLabel,
                    (this.LoadingLayout = new App.Platform.Forms.Controls.LoadingStackLayout
                    {
                        Children =
                        {
                            this.StarButton
                        }
                    })
                }
            };
        }

        /// <summary>
        /// Sets the cell's ClassId to "Starred" or empty, and swaps the button's style id and style
        /// class; the button part is skipped while StarButton is null.
        /// </summary>
        protected virtual void UpdateStyles(bool starred)
        {
            this.ClassId = starred ? "Starred" : "";
            if(this.StarButton != null)
            {
                this.StarButton.StyleId = starred ? "Filled Star Button" : "Empty Star Button";
                this.StarButton.StyleClass =
                    new[] { starred ? "EscapeCellStarredLoadingStackLayoutButton" : "EscapeCellLoadingStackLayoutButton" };
            }
        }

        protected override void OnModelUpdated(object model)
        {
            var announcement = model as Index;
            this.NameLabel.Text = UIConfig.ToUpperIfConfigured(announcement.Name);
            this.UpdateStyles(announcement.Starred);
        }

        /// <summary>
        /// The model flag is flipped before the request, so the value sent is the new one: an
        /// already starred announcement sends false.
        /// </summary>
        protected async void StarButtonClick()
        {
            var announcement = this.Model as Index;
            announcement.Starred = !announcement.Starred;

            await this.LoadingLayout.WaitFor(
                new Api.Controllers.Tags.StarsController().StarAnnouncement(announcement.Id, announcement.Starred));
            this.UpdateStyles(announcement.Starred);
        }
    }
}
