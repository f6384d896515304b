/*
 * Shows a trainer as one row with a round photo, the name and an arrow image. SetupUI builds the
 * controls once, and OnModelUpdated refreshes them from each bound Trainer.Index.
 */
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Member.Base.Api.Models.Serialize;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using Trainer = Member.Base.Api.Models.Serialize.Trainer;

namespace Member.Base.Cells
{
    [Provides(typeof (TrainerCell))]
    public class TrainerCell : App.Platform.Forms.ViewCell
    {
        public CachedImage Image { get; set; }
        public ExtendedLabel TitleLabel;

        protected override void SetupUI()
        {
            // The photo is fixed at 40 by 40 and clipped to a circle by the FFImageLoading
            // CircleTransformation.
            Image = new CachedImage()
            {
                StyleClass = new[]{"TrainerCellStackLayoutCachedImage"},
                WidthRequest = 40,
                HeightRequest = 40,
                Transformations = new List<ITransformation>
                {
                    new CircleTransformation()
                }
            };

            TitleLabel = new ExtendedLabel()
            {
                StyleClass = new[]{"TrainerCellStackLayoutExtendedLabel"},
            };

            var stackLayout = new StackLayout()
            {
                StyleClass = new[]{"TrainerCellStackLayout"},
                Children =
                {
                    Image,
                    TitleLabel,
                    GetArrowImage(),
                }
            };
            View = stackLayout;
        }

        protected override void OnModelUpdated(object model)
        {
            Trainer.Index trainer = model as Trainer.Index;

            // The name is set as received, with no UIConfig upper-casing.
            TitleLabel.Text = trainer.Name;

            // A missing image or missing URL falls back to the bundled placeholder, named by
            // resource. Otherwise the URL is loaded remotely, and a value that is not an absolute
            // URI makes the Uri constructor throw.
            if (trainer.Image?.Url == null)
            {
                Image.Source = "trainer_profile_image_placeholder";
            }
            else
            {
                Image.Source = new UriImageSource
                {
                    Uri = new Uri(trainer.Image.Url)
                };
            }
        }
    }
}
