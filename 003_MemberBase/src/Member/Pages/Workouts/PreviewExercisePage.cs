/*
 * Shows one exercise of a workout: a video or image preview at the top, up to six title and value
 * pairs chosen by the exercise kind, a subtitle, a description, an optional note, and a bar that
 * opens the next exercise. SetupControls creates the video view, labels and image, and SetupLayout
 * arranges them together with the label rows it builds itself. UpdateView fills everything from
 * Model and Workout, which the navigation command sets on the page. It also works out
 * _nextExercise, which the bottom bar's tap passes to a new instance of this page. Stats events
 * are sent when the page loads and when it disappears, except when the user leaves through the
 * next-exercise bar.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Stats;
using Member.Base.Api.Models.Serialize;
using static Member.Base.Api.Models.Stats.Create.Request;
using Member.Base.Commands;
using NodaTime;
using Xamarin.Forms;
using Excercise = Member.Base.Api.Models.Serialize.Excercise;
using Workout = Member.Base.Api.Models.Serialize.Workout;

namespace Member.Base.Pages.Workouts
{
	[Provides(typeof(PreviewExercisePage))]
	public class PreviewExercisePage : AsyncContentPage
	{
		/// <summary>
		/// The exercise after Model in Workout.Excercises, worked out by UpdateView. It is null
		/// when Model is the last exercise.
		/// </summary>
		protected Excercise.Show _nextExercise = null;
		public Excercise.Show Model { get; set; }
		
		public Workout.Show Workout { get; set; }
		
		public EmbeddedVideoWebView WebView;
		public Image ImagePreview;
		/// <summary>
		/// There are six slots because the Circuit kind fills all six. The Time kind fills two and
		/// Sets_Reps fills four.
		/// </summary>
		public const int NUMBER_OF_LABELS = 6;
		public Label[] TitleLabels = new Label[NUMBER_OF_LABELS];
		public Label[] ValueLabels = new Label[NUMBER_OF_LABELS];
		public StackLayout LabelsLayout;
		public Label NameLabel;
		public Label SubtitleLabel { get; set; }
		public Label DescriptionLabel { get; set; }
		public View NotesSeparator { get; set; }
		public Label NotesLabel { get; set; }
		public StackLayout NotesLayout { get; set; }
		public Grid BottomLayout { get; set; }
		
		/// <summary>
		/// Set to true only by the next-exercise tap, so that leaving that way does not send the
		/// Preview event.
		/// </summary>
		protected bool _isNext = false;
		
		protected override async void OnDisappearing()
		{
			// Leaving the page by any route other than the next-exercise bar counts as a Preview
			// event for the whole workout.
			if (_isNext == false)
			{
				StatsController.TrackWorkoutEvent(
					TickHash.OperationNameEnum.Preview,
					Workout.Id
				);
			}
			base.OnDisappearing();
		}
		
		protected override void SetupControls()
		{
			base.SetupControls();
			
			if (UseParentLogic == false)
			{
				return;
			}
			
			WebView = new EmbeddedVideoWebView { StyleClass = new[] { "StackLayoutVideoView" }, ClassId = "VideoView" };
			WebView.StatusChanged += PlaybackStatusChanged;
			
			NameLabel = new Label
			{
				StyleClass = new[] { "StackLayoutStackLayoutLabelsLayoutLabelNameLabel" },
				ClassId = "NameLabel"
			};
			SubtitleLabel = new Label
			{
				StyleClass = new[] { "StackLayoutStackLayoutBottomSectionLabelSubtitle" },
				ClassId = "Subtitle"
			};
			DescriptionLabel = new Label
			{
				StyleClass = new[] { "StackLayoutStackLayoutBottomSectionLabelDescription" },
				ClassId = "Description"
			};

			// This label shares the description style and ClassId, so notes render like the
			// description text.
			NotesLabel = new Label
			{
				StyleClass = new[] { "StackLayoutStackLayoutBottomSectionLabelDescription" },
				ClassId = "Description"
			};
			
			LabelsLayout = new StackLayout { StyleClass = new[] { "StackLayoutStackLayoutLabelsLayout" }, ClassId = "LabelsLayout" };
			LabelsLayout.Children.Add(NameLabel);
			
			// The image stays hidden until UpdateView finds image-kind media on the model.
			ImagePreview = new Image
			{
				BackgroundColor = Color.Transparent,
				Aspect = Aspect.AspectFit,
				IsVisible = false,
			};
			NavigableElementHelper.SetStyleClass(ImagePreview, new[] { "ImagePreview" });
			ImagePreview.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(_ => OnShowPreviewImage(ImagePreview.Source))
			});
		}
		
		private void PlaybackStatusChanged(VideoNetworksStatus status)
		{
		}
		
		protected override void SetupLayout()
		{
			base.SetupLayout();
			

			// Each title and value pair gets its own StackLayout and is appended after NameLabel,
			// so the name stays first in LabelsLayout.
			for (int i = 0; i < NUMBER_OF_LABELS; i++)
			{
				TitleLabels[i] = new Label() { StyleClass = new[] { "StackLayoutStackLayoutsLayoutStackLayoutLabelTitleLabel" }, ClassId = "TitleLabel" };
				ValueLabels[i] = new Label() { StyleClass = new[] { "StackLayoutStackLayoutLabelsLayoutStackLayoutLabel" }, ClassId = "ValueLabel" };
				
				LabelsLayout.Children.Add(new StackLayout
				{
					StyleClass = new[] { "StackLayoutStackLayoutLabelsLayoutStackLayout" }, Children = { TitleLabels[i], ValueLabels[i] },
				});
			}
			
			// The notes section starts hidden with a fixed "Note:" heading. UpdateView shows it
			// and NotesSeparator only when the model's note is not blank.
			var bottomSection = new StackLayout
			{
				IsVisible = false,
				StyleClass = new[] { "StackLayoutStackLayoutBottomSection" },
				ClassId = "BottomSection",
				Children =
				{
					new Label { StyleClass = new[] { "StackLayoutStackLayoutBottomSectionLabelSubtitle" }, ClassId = "Subtitle", Text = $"{Localization.WorkoutPage.Note}:" },
				}
			};
			
			bottomSection.Children.Add(NotesLabel);
			NotesLayout = bottomSection;
			
			NotesSeparator = new StackLayout { StyleClass = new[] { "StackLayoutStackLayoutSeparator2" }, ClassId = "Separator2", IsVisible = false };
			
			var scrollView = new StackLayout
			{
				Spacing = 0.0,
				Children =
				{
					LabelsLayout,
					new StackLayout { StyleClass = new[] { "StackLayoutStackLayoutSeparator2" }, ClassId = "Separator2" },
					new StackLayout
					{
						StyleClass = new[] { "StackLayoutStackLayoutBottomSection" },
						ClassId = "BottomSection",
						Children =
						{
							SubtitleLabel,
							DescriptionLabel
						}
					},
					NotesSeparator,
					NotesLayout
				}
			};
			
			// The bar stays hidden until UpdateView finds a following exercise. The text sits in
			// the fixed 110-wide middle column and the arrow at the start of the right column.
			BottomLayout = new Grid
			{
				IsVisible = false,
				HeightRequest = 61,
				TranslationY = 1,
				BackgroundColor = App.Platform.Forms.Application.Instance.GetResource<Color>("ColorsBrasaliaMain"),
				VerticalOptions = LayoutOptions.EndAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				ColumnDefinitions = new ColumnDefinitionCollection()
				{
					new ColumnDefinition() { Width = GridLength.Star },
					new ColumnDefinition() { Width = 110 },
					new ColumnDefinition() { Width = GridLength.Star },
				},
			};
			
			BottomLayout.Children.Add(new Label
				{
					StyleClass = new[] { "NextExerciseLabel" },
					ClassId = "NextExerciseLabel",
					TextColor = Color.White,
					Text = Resolver.Resolve<Localization>().PreviewExercisesPage.NextExercise,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center
				},
				1, 0
			);
			
			BottomLayout.Children.Add(new Image
				{
					StyleClass = new[] { "ArrowImage" },
					ClassId = "ArrowImage",
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Start,
				},
				2, 0
			);
			
			BottomLayout.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					// This must be set before navigating so that this page's OnDisappearing skips
					// the Preview event.
					_isNext = true;

					// Opens another PreviewExercisePage for _nextExercise, reusing the same
					// Workout object.
					new SwitchNavigationCommand<PreviewExercisePage>(Navigation, page =>
					{
						page.Model = _nextExercise;
						page.Workout = Workout;
					}).Execute(null);
				}),
			});
			
			var topGrid = new Grid();
			// WebView and ImagePreview share the single cell of topGrid, so they overlap in the
			// same area.
			topGrid.Children.Add(WebView);
			topGrid.Children.Add(ImagePreview);
			
			
			Content = new StackLayout
			{
				Children =
				{
					topGrid,
					new StackLayout { StyleClass = new[] { "StackLayoutStackLayoutSeparator" }, ClassId = "Separator", StyleId = "Separator" },
					new ScrollView { Content = scrollView },
					BottomLayout,
				}
			};
			
			(Content as StackLayout).LayoutChanged += (s, e) =>
			{
				// Keeps the video at 16:9 of the usable width. For example, a width of 375 with no
				// padding gives 375 / 16 * 9 = 210.9375. topGrid takes the same height.
				WebView.HeightRequest = ((Content.Width - (Content as StackLayout).Padding.Left - (Content as StackLayout).Padding.Right)) / 16.0 * 9.0;
				topGrid.HeightRequest = WebView.HeightRequest;
			};
		}
		
		protected async override Task LoadPageAsync()
		{
			// The exercise's position is sent 1-based. If Model is not in the list, IndexOf
			// returns -1 and 0 is sent.
			var index = Workout.Excercises.IndexOf(Model);
			StatsController.TrackWorkoutEvent(
				TickHash.OperationNameEnum.PreviewExercise,
				Workout.Id,
				index + 1
			);

			await base.LoadPageAsync();
		}
		
		public override void UpdateView()
		{
			base.UpdateView();
			if (UseParentLogic == false)
			{
				return;
			}
			
			Title = "";
			NameLabel.Text = Model.Name;
			
			// A blank note leaves the notes section as it is, which is hidden on a fresh page.
			if (!string.IsNullOrWhiteSpace(Model.Note))
			{
				NotesLabel.Text = Model.Note;
				NotesSeparator.IsVisible = true;
				NotesLayout.IsVisible = true;
			}
			
			// The image is shown if either media item is of image kind. The loop URL is used
			// unless it is null or empty, in which case the preview URL is used.
			if (Model.LoopVideo?.Kind == "image" || Model.PreviewVideo?.Kind == "image")
			{
				ImagePreview.IsVisible = true;
				ImagePreview.Source = string.IsNullOrEmpty(Model.LoopVideo?.Url) ? Model.PreviewVideo?.Url : Model.LoopVideo?.Url;
			}
			
			// The video is hidden only when neither media item has a player URL. Otherwise the
			// loop video's player URL is preferred, both for the embed code and for BaseUrl.
			if (string.IsNullOrEmpty(Model.LoopVideo?.PlayerUrl) && string.IsNullOrEmpty(Model.PreviewVideo?.PlayerUrl))
			{
				WebView.IsVisible = false;
			}
			else
			{
				WebView.IsVisible = true;
				WebView.Source = new HtmlWebViewSource
				{
					Html = VideoNetworks.EmbedVideoCode(Model.LoopVideo?.PlayerUrl ?? Model.PreviewVideo.PlayerUrl ?? string.Empty),
					BaseUrl = Model.LoopVideo?.PlayerUrl ?? Model.PreviewVideo.PlayerUrl
				};
			}

			// All six slots are cleared first because each kind fills a different number of them,
			// and stale text would otherwise keep a row visible.
			for (int i = 0; i < NUMBER_OF_LABELS; i++)
			{
				TitleLabels[i].Text = "";
				ValueLabels[i].Text = "";
			}
			
			if (Model.Kind == Excercise.Show.KindEnum.Time)
			{
				TitleLabels[0].Text = Localization.PreviewExercisesPage.Time.ToUpper();
				// For example, Work = 95 seconds formats as "01:35". A Kcals value that is
				// missing, zero or negative becomes empty text, which hides that row.
				ValueLabels[0].Text = Duration.FromSeconds(Model.Work).ToString("mm:ss", this.Localization.Culture);
				
				TitleLabels[1].Text = Localization.PreviewExercisesPage.Kcals.ToUpper();
				ValueLabels[1].Text = !Model.Kcals.HasValue || Model.Kcals <= 0 ? "" : Model.Kcals.ToString();
			}
			else if (Model.Kind == Excercise.Show.KindEnum.Circuit)
			{
				TitleLabels[0].Text = Localization.PreviewExercisesPage.PrepTime.ToUpper();
				ValueLabels[0].Text = Duration.FromSeconds(Model.Prepare).ToString("mm:ss", this.Localization.Culture);

				TitleLabels[1].Text = Localization.PreviewExercisesPage.WorkTime.ToUpper();
				ValueLabels[1].Text = Duration.FromSeconds(Model.Work).ToString("mm:ss", this.Localization.Culture);

				TitleLabels[2].Text = Localization.PreviewExercisesPage.RestTime.ToUpper();
				ValueLabels[2].Text = Duration.FromSeconds(Model.Rest).ToString("mm:ss", this.Localization.Culture);

				TitleLabels[3].Text = Localization.PreviewExercisesPage.Sessions.ToUpper();
				ValueLabels[3].Text = Model.Sessions.ToString();

				TitleLabels[4].Text = Localization.PreviewExercisesPage.Cycles.ToUpper();
				ValueLabels[4].Text = Model.Cycles.ToString();

				TitleLabels[5].Text = Localization.PreviewExercisesPage.Kcals.ToUpper();
				ValueLabels[5].Text = !Model.Kcals.HasValue || Model.Kcals <= 0 ? "" : Model.Kcals.ToString();
			}
			else if (Model.Kind == Excercise.Show.KindEnum.Sets_Reps)
			{
				// For this kind, Sessions is shown as sets, Cycles as reps and Notes as weight.
				TitleLabels[0].Text = Localization.PreviewExercisesPage.Sets.ToUpper();
				ValueLabels[0].Text = Model.Sessions.ToString();

				TitleLabels[1].Text = Localization.PreviewExercisesPage.Reps.ToUpper();
				ValueLabels[1].Text = Model.Cycles.ToString();
				
				TitleLabels[2].Text = Localization.PreviewExercisesPage.Weight.ToUpper();
				ValueLabels[2].Text = Model.Notes;

				TitleLabels[3].Text = Localization.PreviewExercisesPage.Kcals.ToUpper();
				ValueLabels[3].Text = !Model.Kcals.HasValue || Model.Kcals <= 0 ? "" : Model.Kcals.ToString();
			}

			for (int i = 0; i < NUMBER_OF_LABELS; i++)
			{
				// A pair is shown only when its value has text. For the Time kind, slots 2 to 5
				// stay empty and hidden.
				ValueLabels[i].IsVisible = TitleLabels[i].IsVisible =
					!string.IsNullOrWhiteSpace(ValueLabels[i].Text);
			}
			
			SubtitleLabel.Text = Model.PreviewVideo?.SubTitle;
			DescriptionLabel.Text = Model.PreviewVideo?.Description;

			// The exercise is matched by Id rather than by reference. If no match is found,
			// _nextExercise and the bar keep their previous state. For example, with 5 exercises
			// and Model at position 4, _nextExercise becomes null and the bar is hidden.
			var index = Workout.Excercises?.FirstOrDefault(x => x.Id == Model?.Id);
			if (index != null)
			{
				var position = Workout.Excercises.IndexOf(index);
				_nextExercise = position + 1 < Workout.Excercises.Count ? Workout.Excercises[position + 1] : null;
				BottomLayout.IsVisible = _nextExercise != null;
			}
		}
		
		protected void OnShowPreviewImage(object obj)
		{
			// Opens FullScreenImagePage, passing the tapped image's source as the parameter.
			new NavigationCommand<object, FullScreenImagePage>(Navigation).Execute(obj);
		}
	}
}
