/*
 * A tile cell that stacks a cropped background image, a title, a corner image and a star button at
 * fixed positions inside the AbsoluteLayout View. SetupUI creates the controls and
 * AddChildrenAndLayout places them for a given size. Taps on the star call StarButtonClick, which
 * does nothing here.
 */
using App.Platform.Forms.Controls;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace Member.Base.Cells
{
    public class EscapeCell : AbsoluteLayoutCell
    {

        public CachedImage BackgroundImage { get; set; }
        public Views.EscapeTitleLabel TitleLabel { get; set; }
        public Image CornerImage { get; set; }

        public Button StarButton { get; set; }
        public LoadingStackLayout LoadingLayout { get; set; }

        protected override void SetupUI()
        {
            // Called first because the code below expects View to already be an AbsoluteLayout.
            base.SetupUI();

            (View as AbsoluteLayout).IsClippedToBounds = true;

            // The crop uses zoom 1.1 with no offset, trimming the edges of the image.
            BackgroundImage = new CachedImage
            {
                ClassId = "Background",
                Aspect = Aspect.AspectFill,
                Transformations =
                    new System.Collections.Generic.List<FFImageLoading.Work.ITransformation>
                    {
                        new CropTransformation( 1.1 ,  0,0)
                    }
            };

            TitleLabel = new Views.EscapeTitleLabel();

            CornerImage = new Image
            {
                ClassId = "CornerImage"
            };

            StarButton = new Button { Command = new Command(StarButtonClick) };
            LoadingLayout = new LoadingStackLayout { Children = { StarButton } };
        }

        /// <summary>
        /// Children are added in order, so later ones draw on top. For a 300x200 cell, the title
        /// sits at (10,140) with size 280x50, the corner image at (280,0), and LoadingLayout at
        /// (257,0) with size 43x43.
        /// </summary>
        protected override void AddChildrenAndLayout(double width, double height)
        {
            (View as AbsoluteLayout).Children.Add(BackgroundImage,
                new Rectangle(0, 0, width, height));
            (View as AbsoluteLayout).Children.Add(TitleLabel,
                new Rectangle(10, height - 60, width - 20, 50));
            (View as AbsoluteLayout).Children.Add(CornerImage,
                new Rectangle(width - 20, 0, 21, 21));
            (View as AbsoluteLayout).Children.Add(LoadingLayout,
                new Rectangle(width - 43, 0, 43, 43));
        }

        /// <summary>
        /// Empty hook for subclasses; StarButton's Command calls it on each tap.
        /// </summary>
        protected virtual void StarButtonClick()
        {
        }
    }
}
