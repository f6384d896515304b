/*
 * Shows a trainer activity as one row with its service title and an arrow image. OnModelUpdated
 * copies the title from the bound TrainerActivity.Index into the label that SetupUI creates.
 */
using System;
using App.Platform.Forms;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize;
using Xamarin.Forms;
using TrainerActivity = Member.Base.Api.Models.Serialize.TrainerActivity;

namespace Member.Base.Cells
{
    [Provides(typeof (TrainerActivityCell))]
    public class TrainerActivityCell : App.Platform.Forms.ViewCell
    {
        protected override void SetupUI()
        {
            NameLabel = new Label
            {
                StyleClass = new[]
                {
                    "TrainerActivityCellStackLayoutLabel"
                },
            };

            var stackLayout = new StackLayout()
            {
                StyleClass = new[]{"TrainerActivityCellStackLayout"},
                Children =
                {
                    NameLabel,
                    GetArrowImage(),
                }
            };
            View = stackLayout;
        }

        protected override void OnModelUpdated(object model)
        {
            TrainerActivity.Index trainerActivity = model as TrainerActivity.Index;

            // The label text goes through UIConfig and may be upper-cased, while StyleId below
            // keeps the title exactly as received.
            NameLabel.Text = UIConfig.ToUpperIfConfigured(trainerActivity.Service.ServiceTitle);
            View.StyleId = trainerActivity.Service.ServiceTitle;
        }
    }
}
