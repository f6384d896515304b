/*
 * Displays a timeslot as one row holding a time label and an arrow image. SetupUI builds the
 * layout, and OnModelUpdated fills the label from the bound TimeSlot.Index after converting both
 * ends to local time.
 */
using System;
using System.Globalization;
using App.Platform.Forms;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform;
using Member.Base.Api.Models.Serialize;
using Xamarin.Forms;
using TimeSlot = Member.Base.Api.Models.Serialize.TimeSlot;

namespace Member.Base.Cells
{
    [Provides(typeof (TimeslotCell))]
    public class TimeslotCell : App.Platform.Forms.ViewCell
    {
        protected override void SetupUI()
        {
            NameLabel = new Label
            {
                StyleClass = new[]{"TimeslotCellStackLayoutLabel"},
            };

            var stackLayout = new StackLayout()
            {
                StyleClass = new[]{"TimeslotCellStackLayout"},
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
            TimeSlot.Index timeslot = model as TimeSlot.Index;

            // A zero-length slot shows a single start time, such as 09:00; otherwise the row reads
            // as a range, such as 09:00 - 10:30.
            if (timeslot.Since == timeslot.Till) {
                NameLabel.Text = timeslot.Since.ToLocal().ToString("HH:mm", Resolver.Resolve<Localization>().Culture);
            } else {
                // The start is formatted with the resolved localization culture, while the end
                // uses the invariant culture.
                NameLabel.Text = timeslot.Since.ToLocal().ToString("HH:mm", Resolver.Resolve<Localization>().Culture)
                                 + " - " +
                                 timeslot.Till.ToLocal().ToString("HH:mm", CultureInfo.InvariantCulture);
            }
        }
    }
}
