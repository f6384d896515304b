/*
 * Shows a workout category tile with a star toggle. OnModelUpdated stores the model, points the
 * tap recognizer at Command with the model as parameter, and fills the name and logo. The star
 * button sends the opposite of the current Starred value to the server. It flips the local value
 * and restyles the cell only when the response reports success.
 */
using App.Platform.Api;
using App.Platform.Ioc;

using System;
using System.Windows.Input;

using Xamarin.Forms;
using App.Platform.Forms.Controls;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Stars;
using Member.Base.Api.Models.Serialize.WorkoutCategory;

namespace Member.Base.Views
{
	[Provides(typeof (EscapeWorkoutCategoryCell))]
    public class EscapeWorkoutCategoryCell : EscapeCell
    {
        public object Model { get; set; }
		public ICommand Command;

		protected override void SetupUI()
		{
			base.SetupUI();
            GestureRecognizers.Add(new TapGestureRecognizer());
		}

		/// <summary>
		/// A failed request leaves Starred and the styles unchanged. The request is wrapped in
		/// LoadingLayout.WaitFor, which holds the star button.
		/// </summary>
		protected async override void StarButtonClick()
		{
			if (Model is Api.Models.Serialize.WorkoutCategory.Index)
			{
				var workoutCategory = Model as Api.Models.Serialize.WorkoutCategory.Index;
			
				var response = await LoadingLayout.WaitFor(new StarsController().StarWorkoutCategory(workoutCategory.Id, !workoutCategory.Starred));
				if (response.StatusCode == StatusCode.Success)
				{
					workoutCategory.Starred = !workoutCategory.Starred;
					UpdateStyles(workoutCategory);
				}
			}
		}

		public virtual void OnModelUpdated(object model)
		{
			Model = model;

			(GestureRecognizers[0] as TapGestureRecognizer).Command = Command;
			(GestureRecognizers[0] as TapGestureRecognizer).CommandParameter = Model;

			if (Model is Api.Models.Serialize.WorkoutCategory.Index)
			{
				var workoutCategory = Model as Api.Models.Serialize.WorkoutCategory.Index;

				TitleLabel.Text = workoutCategory.Name;

				// An empty LogoUrl keeps the previous image.
				if (!string.IsNullOrEmpty(workoutCategory.LogoUrl))
				{
					BackgroundImage.Source = workoutCategory.LogoUrl;
				}
				UpdateStyles(workoutCategory);
			}
		}

		/// <summary>
		/// ClassId is either "" or "Starred", and the star button's StyleId and StyleClass switch
		/// between the filled and empty variants.
		/// </summary>
		protected void UpdateStyles(Api.Models.Serialize.WorkoutCategory.Index workoutCategory)
		{
			ClassId = "";
			if (workoutCategory.Starred)
			{
				ClassId += "Starred";
			}

			if (StarButton != null)
			{
				StarButton.StyleId = workoutCategory.Starred ? "Filled Star Button" : "Empty Star Button";
				StarButton.StyleClass = new [] { workoutCategory.Starred ? "EscapeCellStarredLoadingStackLayoutButton" : "EscapeCellLoadingStackLayoutButton" };
			}
		}
    }
}
