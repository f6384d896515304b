/*
 * A list cell for one stopwatch lap. SetupUI builds a horizontal row of a number label and a time
 * label, and OnModelUpdated fills them when the bound model is a lap.
 */
using App.Platform.Ioc;
using Xamarin.Forms;
using Lap = Member.Base.Stopwatch.Stopwatch.StopwatchSession.Lap;

namespace Member.Base.Cells
{
	/// <summary>A lap of the stopwatch: its number and its time as minutes, seconds and hundredths.</summary>
	[Provides(typeof(LapCell))]
	public class LapCell : App.Platform.Forms.ViewCell
	{
		public Label TimeLabel { get; set; }

		protected override void SetupUI()
		{
			NameLabel = new Label
			{
				StyleClass = new[] { "LapCellStackLayoutLabelNumber" },
				ClassId = "Number",
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};

			TimeLabel = new Label
			{
				StyleClass = new[] { "LapCellStackLayoutLabelTime" },
				ClassId = "Time",
				HorizontalOptions = LayoutOptions.End,
			};

			View = new StackLayout
			{
				StyleClass = new[] { "LapCellStackLayout" },
				Orientation = StackOrientation.Horizontal,
				Children = { NameLabel, TimeLabel },
			};
		}

		protected override void OnModelUpdated(object model)
		{
			// Any other model, null included, leaves both labels as they were.
			if (!(model is Lap lap))
			{
				return;
			}

			var time = lap.Time.ToTimeSpan();

			NameLabel.Text = lap.Number.ToString();
			// Minutes come from TotalMinutes, so they pass 59 instead of wrapping into hours.
			// Hundredths are milliseconds divided by 10. For example, 1 min 5.437 s shows as
			// 01:05:43.
			TimeLabel.Text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalMinutes, time.Seconds, time.Milliseconds / 10);
		}
	}
}
