/*
 * A grid cell for a single announcement. The background image is cropped and inset by one unit, a
 * title band runs along the bottom edge, and a corner image and a loading area sit at the top
 * right. The star button is hidden. A tap navigates to the announcement page with the current
 * model as the command parameter. OnModelUpdated fills the title and thumbnail and sets ClassId
 * from the starred flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Commands.Navigation;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Tags;
using Announcement = Member.Base.Api.Models.Serialize.Announcement.Index;
using Member.Base.Pages.Announcement;
using Member.Base.Services;
using Xamarin.Forms;
using static Xamarin.Forms.Device;

namespace Member.Base.Views
{
    [Provides(typeof(EscapeAnnouncementCollectionViewCell))]
    public class EscapeAnnouncementCollectionViewCell : EscapeCell
    {
        // Data model for this cell.
        public object Model { get; set; }

        /// <summary>
        /// True here, so AddChildrenAndLayout insets the background image by 1 on every side.
        /// </summary>
        public override bool BackgroundImagePadding { get { return true; } }

        // Along the bottom of the cell, displays the announcement's name.
        public Label GrayTitleLabel { get; set; }

        protected override void SetupUI()
        {
            base.SetupUI();

            // Selecting an announcement navs to it.
            this.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new NavigationCommand<Announcement, AnnouncementPage>(Navigation as INavigation)
            });

            // The label is created here but placed only in AddChildrenAndLayout.
            GrayTitleLabel = new Label() { ClassId = "GrayTitle" };
            this.StarButton.IsVisible = false;

            BackgroundImage.Transformations = new List<FFImageLoading.Work.ITransformation>() { new FFImageLoading.Transformations.CropTransformation(1.0, 0.0, 0.0) };
        }

        /// <summary>
        /// For a 200 by 150 cell, the image gets (1, 1, 198, 148), the title band (0, 100, 200,
        /// 50), the corner image (180, 0, 21, 21) and the loading layout (157, 0, 43, 43).
        /// </summary>
        protected override void AddChildrenAndLayout(double width, double height)
        {
            // Stick down BackgroundImage to a rectangle going from (1, 1) to (width - 2, height - 2).
            this.Children.Add(BackgroundImage, new Rectangle(BackgroundImagePadding ? 1 : 0, BackgroundImagePadding ? 1 : 0, width - (BackgroundImagePadding ? 2 : 0), height - (BackgroundImagePadding ? 2 : 0)));
            this.Children.Add(GrayTitleLabel, new Rectangle(0, height - 50, width, 50));
            
            // Stick down CornerImage to a rectangle in the upper right corner.
            this.Children.Add(CornerImage, new Rectangle(width - 20, 0, 21, 21));

            this.Children.Add(LoadingLayout, new Rectangle(width - 43, 0, 43, 43));
        }

        public virtual void OnModelUpdated(object model)
        {
            // Writes the model into the first gesture recognizer, so that recognizer must be the
            // tap recognizer with the navigation command.
            Model = model;
            (GestureRecognizers[0] as TapGestureRecognizer).CommandParameter = Model;

            if (Model is Announcement announcement)
            {
                // The two leading spaces indent the name from the label's left edge.
                GrayTitleLabel.Text = "  " + announcement.Name;
                // An empty ThumbnailUrl leaves any earlier image source in place.
                if (!string.IsNullOrEmpty(announcement.ThumbnailUrl))
                {
                    BackgroundImage.Source = announcement.ThumbnailUrl;
                }

                UpdateStyles(announcement);
            }

        }

        protected void UpdateStyles(Announcement announcement)
        {
            // ClassId is reset before "Starred" is appended, so an unstarred announcement ends
            // with an empty ClassId.
            this.ClassId = "";
            if (announcement.Starred)
            {
                this.ClassId += "Starred";
            }

            if (StarButton != null)
            {
                // Only StyleId changes here; unlike the category cell, StyleClass is left as it
                // is.
                StarButton.StyleId = announcement.Starred ? "Filled Star Button" : "Empty Star Button";
            }
        }
    }
}
