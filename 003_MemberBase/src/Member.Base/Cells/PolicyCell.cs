/*
 * PolicyCell shows an announcement's Name in a single vertically centred label nested in two stack
 * layouts, and is registered through the Provides attribute under its own type.
 */
using System;

using App.Platform.Forms;
using App.Platform.Ioc;

using Xamarin.Forms;

using Member.Base.Api.Models.Serialize.Announcement;

namespace Member.Base.Cells
{

    [Provides(typeof(PolicyCell))]
    public class PolicyCell : App.Platform.Forms.ViewCell
    {

        public Label TextLabel { get; set; }

        public PolicyCell ()
        {

            TextLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            View = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Children =
                        {
                            TextLabel
                        }
                    }
                }
            };
        }

        protected override void OnModelUpdated(object model)
        {

            // The model is cast with as to an Announcement Index, and only its Name is used.
            TextLabel.Text = (model as Api.Models.Serialize.Announcement.Index).Name;

        }

    }

}
