/*
 * Lets the member choose when a package pause starts and how many whole weeks it lasts, using the
 * package handed in as the page intent. OnIntentSet fills both pickers from the intent and
 * preselects the current pause. Tapping the bottom bar writes the chosen start and end dates back
 * into the same intent object, invokes OnPeriodChosen and pops the page. The pickers are created
 * in SetupControls, so they must exist before the intent is set.
 */
using System;
using System.Linq;
using App.Platform.Forms.Controls.PickerView;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using NodaTime;
using Xamarin.Forms;

namespace Member.Base.Pages.ServicePackage
{
	[Provides(typeof(ClientServicePackagePausePage))]
	public class ClientServicePackagePausePage : AsyncContentPageWithIntent<Api.Models.Serialize.ClientServicePackage.Show>
	{
		/// <summary>
		/// Called after the intent's pause dates are updated and before the page is popped; it must
		/// be set by the caller.
		/// </summary>
		public Action OnPeriodChosen { get; set; }

		protected override void SetupControls()
		{
			base.SetupControls();

			StartDatePicker = new EmbeddedPicker { FontSize = 24 };
			LengthInWeeksPicker = new EmbeddedPicker { FontSize = 24 };
		}

		public EmbeddedPicker StartDatePicker { get; set; }
		public EmbeddedPicker LengthInWeeksPicker { get; set; }

		protected override void OnIntentSet()
		{
			base.OnIntentSet();

			StartDatePicker.ItemsSource = Intent.PossiblePauseDates;
			// Requires PauseStartOn to have a value; if it is not among the possible dates,
			// IndexOf returns -1.
			StartDatePicker.SelectedIndex = Intent.PossiblePauseDates.IndexOf(Intent.PauseStartOn.Value);

			// Offers lengths from 1 up to the remaining allowance: limit 6 with 2 used gives [1,
			// 2, 3, 4], and an exhausted or overdrawn allowance gives an empty list.
			LengthInWeeksPicker.ItemsSource = Enumerable.Range(1, Math.Max((int)(Intent.ServicePackage.PauseAllowanceLimit - Intent.PauseAllowanceUsed).Value, 0)).ToList();
			// Converts the current pause into a zero-based week index: a 14-day pause gives 14 / 7
			// - 1 = 1, which selects "2".
			LengthInWeeksPicker.SelectedIndex = Period.Between(Intent.PauseStartOn.Value, Intent.PauseEndOn.Value, PeriodUnits.Days).Days / 7 - 1;
		}

		protected override void SetupLayout()
		{
			base.SetupLayout();

			Content = new StackLayout
			{
				Padding = 15,
				Children =
				{
					new Label { Text = "Starts:" },
					StartDatePicker,
					new Label { Text = "Length (weeks):" },
					LengthInWeeksPicker,
					new StackLayout
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						BackgroundColor = Color.FromHex("9D9D9D"),
						HorizontalOptions = LayoutOptions.Fill,
						HeightRequest = 80,
						Margin = -15,
						Children =
						{
							new Button
							{
								Text = "UPDATE",
								
								FontSize = 15,
								FontAttributes = FontAttributes.Bold,
								BackgroundColor = Color.Transparent,
								HorizontalOptions = LayoutOptions.CenterAndExpand,
								VerticalOptions = LayoutOptions.CenterAndExpand,
								TextColor = Color.White,
								InputTransparent = true
							}
						},
						GestureRecognizers = {
							new TapGestureRecognizer {
								Command = new Command(() =>
								{
									var startDate = Intent.PossiblePauseDates[StartDatePicker.SelectedIndex];
									Intent.PauseStartOn = startDate;
									// The end date is the start plus (index + 1) weeks, so index 1
									// adds 14 days.
									Intent.PauseEndOn = startDate.PlusDays((LengthInWeeksPicker.SelectedIndex + 1) * 7);
									OnPeriodChosen();
									Navigation.PopAsync(true);
								})
							}
						}
					}
				}
			};
		}
	}
}
