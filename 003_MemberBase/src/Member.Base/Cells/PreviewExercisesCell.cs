/*
 * Shows an exercise's name beside its thumbnail in a horizontal row. The layout is built in
 * SetupUI. Each model update sets the name and the remote thumbnail URL, then on Android swaps in
 * a local file path when FileDownloader already holds that URL.
 */
using System;

using App.Platform.Forms;
using App.Platform.Ioc;

using FFImageLoading.Forms;

using Member.Base.Api.Models.Serialize.Excercise;

using Xamarin.Forms;

namespace Member.Base.Cells
{

    [Provides(typeof(PreviewExercisesCell))]
    public class PreviewExercisesCell : App.Platform.Forms.ViewCell
    {

        public CachedImage Image { get; set; }

        public StackLayout OuterLayout { get; set; }

        public StackLayout InnerLayout { get; set; }

        protected override void SetupUI()
        {

            NameLabel = new Label
            {
                    StyleClass = new[] { "MatrixPreviewExerciseCellStackLayoutStackLayoutLabelNameLabel" },
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // AspectFill fills the image bounds and crops the overflow instead of leaving empty
            // bands.
            Image = new CachedImage
            {

                StyleClass = new[] { "PreviewExerciseCellStackLayoutImage" },
                Aspect = Aspect.AspectFill

            };

            InnerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    NameLabel,
                    Image
                }
            };

            OuterLayout = new StackLayout
            {
                Children =
                {
                    InnerLayout
                }
            };

            View = OuterLayout;

        }

        protected override void OnModelUpdated(object model)
        {

            var data = model as Show;

            NameLabel.Text = data.Name;

            // The remote URL is set first, so the image still has a source when no local copy
            // exists.
            Image.Source = data.ThumbnailUrl;

            TrySetImageFromCache(data);
        }

        /// <summary>
        /// Files is looked up by the exact thumbnail URL string. A hit replaces the source with the
        /// downloaded file's path, while a miss or an empty URL leaves the remote URL in place.
        /// Other platforms skip the lookup.
        /// </summary>
        void TrySetImageFromCache(Show model)
        {

            if (Device.RuntimePlatform == Device.Android)
            {

                var fileDownloader = Resolver.Resolve<App.Platform.Utils.FileDownloader>();

                App.Platform.Utils.DownloadedFile file;

                if (!String.IsNullOrEmpty(model.ThumbnailUrl))
                {
                    if (fileDownloader.Files.TryGetValue(model.ThumbnailUrl, out file))
                    {

                        Image.Source = file.Path;

                    }
                }

            }

        }

    }
}
