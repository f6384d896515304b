/*
 * Shows a trainer in a filter list as a circular image beside the name, with no arrow.
 * OnModelUpdated fills both from the bound Trainer.Index.
 */
using App.Platform.Api.Fields;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize;
using Xamarin.Forms;
using System;
using Trainer = Member.Base.Api.Models.Serialize.Trainer;

namespace Member.Base.Cells
{
    [Provides(typeof (TrainerFilterCell))]
    public class TrainerFilterCell : App.Platform.Forms.ViewCell
    {
        public CircleImage Image { get; set; }

        protected override void SetupUI()
        {
            NameLabel = new Label
            {
                StyleClass = new[]{"TrainerFilterCellStackLayoutLabel"},
            };

            Image = new CircleImage
            {
                StyleClass = new[]{"TrainerFilterCellStackLayoutCircleImage"},
            };

            var stackLayout = new StackLayout()
            {
                StyleClass = new[]{"TrainerFilterCellStackLayout"},
                Children =
                {
                    Image,
                    NameLabel,
                }
            };
            View = stackLayout;
        }

        protected override void OnModelUpdated(object model)
        {
            Trainer.Index trainer = model as Trainer.Index;

            // The name goes through UIConfig, which may upper-case it.
            NameLabel.Text = UIConfig.ToUpperIfConfigured(trainer.Name);

            // The URL string is assigned directly and Xamarin.Forms converts it to an image
            // source. Without an image or URL, the placeholder resource name is used instead.
            if (trainer.Image?.Url != null)
            {
                Image.Source = trainer.Image.Url ;
            }
            else
            {
                Image.Source = "trainer_profile_image_placeholder";
            }
        }
    }
}
