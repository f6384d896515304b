/*
 * A list cell for a club location: its name label beside the image GetArrowImage returns. The
 * row's ClassId becomes "Current" when the location's Id equals that of the current location held
 * by the runtime settings service.
 */
using App.Platform.Ioc;
using Location = Member.Base.Api.Models.Serialize.Location;
using Xamarin.Forms;

namespace Member.Base.Cells
{
	/// <summary>A club location in a list to choose from: its name, with the current location marked.</summary>
	[Provides(typeof(LocationCell))]
	public class LocationCell : App.Platform.Forms.ViewCell
	{
		protected override void SetupUI()
		{
			NameLabel = new Label
			{
				StyleClass = new[] { "LocationCellStackLayoutLabel" },
				ClassId = "Name",
				VerticalOptions = LayoutOptions.Center,
			};

			View = new StackLayout
			{
				StyleClass = new[] { "LocationCellStackLayout" },
				Orientation = StackOrientation.Horizontal,
				Children = { NameLabel, GetArrowImage() },
			};
		}

		protected override void OnModelUpdated(object model)
		{
			if (!(model is Location.Index location))
			{
				return;
			}

			// With no locations in the settings, current is null, so no row gets the "Current"
			// mark.
			var current = Resolver.Resolve<Services.IRuntimeSettingsService>().Locations?.Current;

			NameLabel.Text = location.Name;
			View.ClassId = current?.Id == location.Id ? "Current" : null;
		}
	}
}
