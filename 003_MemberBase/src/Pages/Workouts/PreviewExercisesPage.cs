/*
 * Lists a workout's exercises grouped under section headers and opens PreviewExercisePage when an
 * exercise is tapped. LoadPageAsync fetches the workout by WorkoutId when the intent carries none.
 * OnPageLoaded then fills the list, putting each non-blank SectionTitle string ahead of its
 * exercise. TemplateSelector renders those strings as headers and every other item with the
 * exercise template.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Controllers.Stats;
using Member.Base.Api.Models.Serialize;
using static Member.Base.Api.Models.Stats.Create.Request;
using Member.Base.Cells;
using Member.Base.Commands;
using Xamarin.Forms;
using Member.Base.Headers;
using Excercise = Member.Base.Api.Models.Serialize.Excercise;
using Workout = Member.Base.Api.Models.Serialize.Workout;

namespace Member.Base.Pages.Workouts
{
	[Provides(typeof(PreviewExercisesPage))]
	public class PreviewExercisesPage : AsyncBaseListViewPageWithIntent<PreviewExercisesPage.IntentType, PreviewExercisesCell>
	{
		public class IntentType
		{
			/// <summary>
			/// WorkoutId is used only when Workout is null.
			/// </summary>
			public long                WorkoutId;
			public Workout.Show Workout;
		}

		public void HandleTap(object item)
		{
			OnItemTapped(item);
		}
		
		public PreviewExercisesPage()
		{
			Title = Localization.PreviewExercisesPage.Title;
		}
		
		protected override Task OnItemTapped(object item)
		{
			// Header strings also reach this method and are ignored.
			if (item is Excercise.Show excerciseShow)
			{
				new PushNavigationCommand<PreviewExercisePage>(
					Navigation, 
					(page) => { page.Model = item as Excercise.Show; page.Workout = Intent.Workout; }
					).Execute(null);
			}

			return Task.FromResult(false);
		}
		
		protected override async Task LoadPageAsync()
		{
			if (Intent.Workout == null)
			{
				var response = await (new WorkoutsController()).ShowAsync(Intent.WorkoutId);
				// On a failed response the method returns and Intent.Workout stays null.
				if (response.StatusCode != StatusCode.Ok)
				{
					return;
				}

				Intent.Workout = response.Workout;
			}

			// The Preview event is sent only while this page is on top of the navigation stack.
			if (Navigation?.NavigationStack?.LastOrDefault() == this)
			{
				StatsController.TrackWorkoutEvent(
					TickHash.OperationNameEnum.Preview,
					Intent.Workout.Id
				);
			}
		}
		
		protected override void OnPageLoaded()
		{
			base.OnPageLoaded();
			FillListView();
		}

		protected virtual void FillListView()
		{
			var items = new System.Collections.Generic.List<object>();
			foreach (var item in Intent.Workout.Excercises)
			{
				// A header row is added only for a non-blank section title, so exercises without
				// one follow the previous section.
				if (!string.IsNullOrWhiteSpace(item.SectionTitle))
					items.Add(item.SectionTitle);

				items.Add(item);
			}

			ListView.ItemsSource = items;
		}

		public class TemplateSelector : DataTemplateSelector
		{
			DataTemplate ExerciseTemplate { get; set; }
			DataTemplate HeaderTemplate { get; set; } = new DataTemplate(typeof(TextHeader));

			public TemplateSelector(DataTemplate exerciseTemplate)
			{
				ExerciseTemplate = exerciseTemplate;
			}

			protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
			{

				// Strings in the list are the section titles added by FillListView.
				if (item is string)
				{
					return HeaderTemplate;
				}

				return ExerciseTemplate;
			}
		}
	}
}
