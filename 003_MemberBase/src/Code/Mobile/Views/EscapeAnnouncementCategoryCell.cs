/*
 * A cell for an announcement category. A tap navigates to that category's page, with the current
 * model as the command parameter. The star button asks the stars controller to flip the starred
 * state while the loading layout waits. Only on an OK status does it update the local flag and the
 * styles. OnModelUpdated expects the first gesture recognizer to be the tap recognizer that
 * receives the model.
 */
using App.Platform.Api;
using App.Platform.Commands.Navigation;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Tags;
using AnnouncementCategory = Member.Base.Api.Models.Serialize.AnnouncementCategory.Index;
using Touch = Member.Base.Api.Models.Stars.Touch.Response;
using Member.Base.Pages.Announcement;
using System;
using Xamarin.Forms;
using static Xamarin.Forms.Device;

namespace Member.Base.Views
{
    [Provides(typeof(EscapeAnnouncementCategoryCell))]
    public class EscapeAnnouncementCategoryCell : EscapeCell
    {
        // Data model for this cell.
        public object Model { get; set; }

        protected override void SetupUI()
        {
            base.SetupUI();

            // Selecting an announcement category navs to it.
            this.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new NavigationCommand<AnnouncementCategory, AnnouncementCategoryPage>(Navigation as INavigation)
            });
        }

        /// <summary>
        /// Sends the opposite of the current starred value; the local flag is flipped only on an OK
        /// status, so on failure the cell keeps its old state and style. A model of any other type
        /// does nothing.
        /// </summary>
        protected override async void StarButtonClick()
        {
            if (Model is AnnouncementCategory announcementCategory)
            {
                var result = await LoadingLayout.WaitFor<Touch>(new StarsController().StarAnnouncementCategory(announcementCategory.Id, !announcementCategory.Starred));
                if (result.StatusCode == StatusCode.OK)
                {
                    announcementCategory.Starred = !announcementCategory.Starred;
                    UpdateStyles(announcementCategory);
                }
            }
        }

        /// <summary>
        /// An empty LogoUrl leaves any earlier image source in place instead of clearing it.
        /// </summary>
        public virtual void OnModelUpdated(object model)
        {
            Model = model;
            (GestureRecognizers[0] as TapGestureRecognizer).CommandParameter = Model;

            if (Model is AnnouncementCategory announcementCategory)
            {
                TitleLabel.Text = announcementCategory.Title;
                if (!string.IsNullOrEmpty(announcementCategory.LogoUrl))
                {
                    BackgroundImage.Source = announcementCategory.LogoUrl;
                }

                UpdateStyles(announcementCategory);
            }
        }

        protected void UpdateStyles(AnnouncementCategory announcementCategory)
        {
            // ClassId is reset before "Starred" is appended, so an unstarred category ends with an
            // empty ClassId instead of keeping an old value.
            this.ClassId = "";
            if (announcementCategory.Starred)
            {
                this.ClassId += "Starred";
            }

            if (StarButton != null)
            {
                // StyleId and StyleClass both follow the starred flag, switching between the
                // filled and empty star styles.
                StarButton.StyleId = announcementCategory.Starred ? "Filled Star Button" : "Empty Star Button";
                StarButton.StyleClass = new[] { announcementCategory.Starred ? "EscapeCellStarredLoadingStackLayoutButton" : "EscapeCellLoadingStackLayoutButton" };
            }
        }
    }
}
