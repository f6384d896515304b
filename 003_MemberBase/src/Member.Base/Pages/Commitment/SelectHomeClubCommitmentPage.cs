/*
 * Lets the user pick a home club from a list of non-hidden locations sorted by name, and saves the
 * choice to their profile. LoadPageAsync fills the list. A tap fetches the current profile, sets
 * its HomeLocationId to the chosen location's RealId and sends the update. It then completes the
 * inherited taskSource with whether the update succeeded. _selectedClub keeps a second tap from
 * starting another update while one is in flight.
 */
using System;
using Xamarin.Forms;
using App.Platform.Api;
using App.Platform.Ioc;

using Member.Base.Api.Controllers.Clubs;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Locations.Index;

namespace Member.Base.Pages.Commitment
{
	[Provides(typeof(SelectHomeClubCommitmentPage))]
	public class SelectHomeClubCommitmentPage : BaseCommitmentPage
	{
		#region Fields
		private Xamarin.Forms.ListView _clubList;
		/// <summary>
		/// Holds the tapped item while the profile update runs; while it is non-null, further taps
		/// are ignored, and finally resets it so a failed attempt can be retried.
		/// </summary>
		object _selectedClub;
		#endregion

		#region Controls setup and layout
		protected override void SetupLayout()
		{
			base.SetupLayout();
			
			_clubList = new App.Platform.Forms.Controls.ListView
			{
				VerticalOptions = LayoutOptions.Fill,
				ItemTemplate = new DataTemplate(() =>
				{
					var headerLabel = new Label
					{
						StyleClass = new[] {"ViewCellStackLayoutLabel"}
					};
					headerLabel.SetBinding(Label.TextProperty, "Name");

					return new App.Platform.Forms.ViewCell
					{
						View = new StackLayout
						{
							StyleClass = new[] { "ViewCellStackLayout" },
							Children =
							{
								headerLabel
							},
						}
					};
				})
			};
			_clubList.ItemSelected += async (sender, e) =>
			{
				// Once the page's result has been set, later taps do nothing, so the result is set
				// at most once.
				if (taskSource.Task.IsCompleted)
					return;
				
				if (e.SelectedItem != null && _selectedClub == null)
				{
					try
					{
						_selectedClub = e.SelectedItem;
						// Clearing the selection lets the same row be tapped again; the
						// ItemSelected this raises carries a null item and is skipped by the check
						// above.
						_clubList.SelectedItem = null;

						// The whole current profile is fetched first so the update sends back the
						// same user with only HomeLocationId changed.
						var response = await new ProfileController().ShowAsync(null);

						var profile = response.User;
						profile.HomeLocationId = (_selectedClub as Api.Models.Serialize.Location.Index).RealId;

						var updateRequest = new Api.Models.Profile.Update.Request()
						{
							User = profile
						};

						var updateResponse = await new ProfileController().UpdateAsync(updateRequest);

						// A non-success status completes the page with false rather than showing
						// an alert; only exceptions reach the catch below.
						taskSource.SetResult(updateResponse.StatusCode == StatusCode.Success);
					}
					catch
					{
						// The task is left incomplete here, so the user can choose a club again.
						await DisplayAlert(Localization.CommitmentPage.Error, Localization.CommitmentPage.UnknownError, Localization.CommitmentPage.Ok);
					}
					finally
					{
						_selectedClub = null;
					}
				}
			};
			
			Content = new StackLayout{
				Children = {
					LogoImage,
					new Label
					{
						StyleClass = new[] {"StackLayoutLabel"},						
						ClassId = "HeaderLabel"
					},
					_clubList
				}
			};

			UpdateView();
		}
		
		protected override async System.Threading.Tasks.Task LoadPageAsync()
		{
			await base.LoadPageAsync();
			
			var listRequest = new Api.Models.Locations.Index.Request
			{
				UnifiedSorting = new Request.UnifiedSortingHash
				{
					Name = true
				},
				UnifiedFilters = new Request.UnifiedFiltersHash
				{
					Hidden = false
				}
			};
			var listResponse = await new LocationsController().IndexAsync(listRequest);
			// On failure the list keeps no items after the alert.
			if (listResponse.StatusCode != StatusCode.Success)
			{
				await DisplayAlert(Localization.CommitmentPage.Error, Localization.CommitmentPage.UnknownError, Localization.CommitmentPage.Ok);
				return;
			}

			_clubList.ItemsSource = listResponse.Locations;
		}
		#endregion
	}
}
