/*
 * ServiceCell shows a service title followed by an arrow image in a styled stack layout, and is
 * registered through Provides under its own type.
 */
using System;

using App.Platform.Forms;
using App.Platform.Ioc;

using FFImageLoading.Forms;

using Member.Base.Api.Models.Serialize.Service;

using Xamarin.Forms;

namespace Member.Base.Cells
{

    [Provides(typeof(ServiceCell))]
    public class ServiceCell : App.Platform.Forms.ViewCell
    {

        protected override void SetupUI()
        {

            NameLabel = new Label
            {

                StyleClass = new[] { "ServiceCellStackLayoutLabel" }

            };

            View = new StackLayout
            {
                StyleClass = new[] { "ServiceCellStackLayout" },
                Children =
                {
                    NameLabel,
                    GetArrowImage()

                }
            };
        }
        protected override void OnModelUpdated(object model)
        {

            var data = model as Api.Models.Serialize.Service.Index;

            // UIConfig may upper-case the label text, while StyleId keeps the unmodified title as
            // the view's identifier.
            NameLabel.Text = UIConfig.ToUpperIfConfigured(data.ServiceTitle);
            this.View.StyleId = data.ServiceTitle;

        }
    }
}
