/*
 * Shows a tile for a Lookup model. OnModelUpdated stores the model, points the single tap
 * recognizer added in SetupUI at Command with the model as parameter, and fills the title and
 * background from the Lookup. Command is copied at that moment, so it has to be assigned before
 * OnModelUpdated is called.
 */
using App.Platform.Api;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.Club;

using System.Windows.Input;

using Xamarin.Forms;
using App.Platform.Forms.Controls;

namespace Member.Base.Views
{
	[Provides(typeof (EscapeContentProviderCell))]
    public class EscapeContentProviderCell : EscapeCell
    {
        public object Model { get; set; }
		public ICommand Command;

		protected override void SetupUI()
		{
			base.SetupUI();
            GestureRecognizers.Add(new TapGestureRecognizer());
		}

		public virtual void OnModelUpdated(object model)
		{
			Model = model;

			(GestureRecognizers[0] as TapGestureRecognizer).Command = Command;
			(GestureRecognizers[0] as TapGestureRecognizer).CommandParameter = Model;

			// Other model types still get the tap command, but the title and image are left as
			// they were.
			if (Model is Lookup)
			{
				var workoutCategory = Model as Lookup;

				TitleLabel.Text = workoutCategory.Title;

				// An empty ImageUrl keeps whatever image the cell already showed.
				if (!string.IsNullOrEmpty(workoutCategory.ImageUrl))
				{
					BackgroundImage.Source = workoutCategory.ImageUrl;
				}
				UpdateStyles(workoutCategory);
			}
		}

		protected void UpdateStyles(Lookup workoutCategory)
		{
			ClassId = "";
		}
    }
}
