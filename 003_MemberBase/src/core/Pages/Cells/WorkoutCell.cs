/*
 * Shows a workout row with its title and a star button that toggles the workout's starred state on
 * the server. UpdateStyles derives the row's ClassId and the button's StyleId from the Starred and
 * Visibility flags. It runs after each model update and after each star request.
 */
using System;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize;
using Xamarin.Forms;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Stars.Touch;
using Workout = Member.Base.Api.Models.Serialize.Workout;

namespace Member.Base.Cells
{
    [Provides(typeof (WorkoutCell))]
    public class WorkoutCell : App.Platform.Forms.ViewCell
    {
        public Button StarButton { get; set; }
        public LoadingStackLayout LoadingLayout { get; set; }

        protected override void SetupUI()
        {
            NameLabel = new Label();

            StarButton = new Button
            {
                Command = new Command(StarButtonClick),
            };

            var stackLayout = new StackLayout
            {
                Children = {
                    NameLabel,
                    {
                        LoadingLayout = new LoadingStackLayout
                        {
                            Children =
                            {
                                StarButton,
                            }
                        }
                    }
                }
            };

            View = stackLayout;
        }

        protected void UpdateStyles(Workout.Index workout)
        {
            // ClassId is rebuilt from empty each time, so a starred private workout gets " Starred
            // Private" and an unstarred public one gets an empty string.
            ClassId = "";

            if (workout.Starred)
            {
                ClassId += " Starred";
            }

            if (workout.Visibility == Workout.Index.VisibilityEnum.Private)
            {
                ClassId += " Private";
            }

            if (StarButton != null)
            {
                // The StyleId switches between the filled and empty star variants.
                StarButton.StyleId = workout.Starred ? "Filled Star Button" : "Empty Star Button";
            }
        }

        protected override void OnModelUpdated(object model)
        {
            Workout.Index workout = model as Workout.Index;

            NameLabel.Text = UIConfig.ToUpperIfConfigured(workout.Title);
            UpdateStyles(workout);
        }

        /// <summary>
        /// The flag is flipped on the model before the request so the server receives the new
        /// value. The loading layout waits for the call, and styles refresh only once it completes.
        /// </summary>
        protected async void StarButtonClick()
        {
            Workout.Index workout = Model as Workout.Index;
            workout.Starred = !workout.Starred;
            await LoadingLayout.WaitFor(new StarsController().StarWorkout(workout.Id, workout.Starred));
            UpdateStyles(workout);
        }
    }
}
