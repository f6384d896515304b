/*
 * Makes a user holding a temporary password set a new one before continuing. Three password cells
 * bind to a Password model, which becomes the table's binding context. The accept button is
 * relabelled as a change action and is the only button in the layout. Tapping it sends the model
 * to the sessions controller. The inherited result resolves true only after an OK response with no
 * field errors; otherwise an alert is shown and the page keeps waiting.
 */
namespace Member.Base.Pages.Commitment
{
	using App.Platform;
	using App.Platform.Api;
	using Ioc = App.Platform.Ioc;
	using App.Platform.Providers;
	using Member.Base.Api.Controllers;
	using Member.Base.Api.Models.Sessions.ChangePassword;
	using System;
	using Xamarin.Forms;
	using EntryCell = Member.Base.Cells.EntryCell;
	using TableView = App.Platform.Forms.Controls.TableView;

	[Ioc.Provides(typeof(ChangeTemporaryPasswordCommitmentPage))]
	public class ChangeTemporaryPasswordCommitmentPage : BaseCommitmentPage
	{
		public EntryCell CurrentPasswordCell { get; set; }

		public EntryCell NewPasswordCell { get; set; }

		public EntryCell ConfirmNewPasswordCell { get; set; }

		protected TableView TableView { get; set; }

		/// <summary>
		/// Created in SetupLayout and filled by the entries' two-way text bindings, so it holds
		/// what the user has typed when AcceptEula sends it.
		/// </summary>
		protected Api.Models.Serialize.User.Password Model { get; set; }

		protected override void SetupControls()
        {
            base.SetupControls();

			this.CurrentPasswordCell = new EntryCell()
			{
				Label = this.Localization.SettingsChangePasswordPage.CurrentPasswordLabel,
				Placeholder = this.Localization.SettingsChangePasswordPage.CurrentPasswordPlaceholder,
				IsPassword = true,
			};
			// nameof yields only the property name as the binding path, so Model need not exist
			// yet; the path resolves against the binding context the cell inherits from the table.
			this.CurrentPasswordCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(this.Model.CurrentPassword));

			this.NewPasswordCell = new EntryCell()
			{
				Label = this.Localization.SettingsChangePasswordPage.NewPasswordLabel,
				Placeholder = this.Localization.SettingsChangePasswordPage.NewPasswordPlaceholder,
				IsPassword = true,
			};
			this.NewPasswordCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(this.Model.NewPassword));

			this.ConfirmNewPasswordCell = new EntryCell()
			{
				Label = this.Localization.SettingsChangePasswordPage.ConfirmNewPasswordLabel,
				Placeholder = this.Localization.SettingsChangePasswordPage.ConfirmNewPasswordPlaceholder,
				IsPassword = true,
			};
			this.ConfirmNewPasswordCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(this.Model.PasswordConfirmation));

			// The cast check covers a subclass that replaces AcceptButton with a view that is not
			// a Button.
			var button = this.AcceptButton as Button;
			if (button != null)
			{
				button.Text = this.Localization.CommitmentPage.Change;
			}
		}

		protected override void SetupLayout()
		{
			base.SetupLayout();

			this.TableView = new TableView()
			{
				Root = new TableRoot("")
				{
					new TableSection("")
					{
						this.CurrentPasswordCell,
						this.NewPasswordCell,
						this.ConfirmNewPasswordCell,
					},
				},
			};

			this.Model = new Api.Models.Serialize.User.Password();
			// Assigning the model to the table lets the three cells inherit it as their binding
			// context.
			this.TableView.BindingContext = this.Model;

			this.Content = new StackLayout()
			{
				Children =
				{
					new ScrollView()
					{
						Content = new StackLayout()
						{
							StyleClass = new string[] { "StackLayoutScrollViewStackLayout" },
							Children =
							{
								this.LogoImage,
								new StackLayout()
								{
									StyleClass = new string[] { "StackLayoutScrollViewStackLayoutStackLayoutHint" },
									ClassId = "Hint",
									Children =
									{
										new Label()
										{
											StyleClass = new string[] { "StackLayoutScrollViewStackLayoutStackLayoutHintLabel" },
											Text = this.Localization.CommitmentPage.PleaseChangePasswrod,
										},
									},
								},
								this.TableView,
								new StackLayout()
								{
									StyleClass = new string[] { "StackLayoutScrollViewStackLayoutStackLayoutButtons" },
									ClassId = "Buttons",
									Children =
									{
										this.AcceptButton,
									},
								},
							},
						},
					},
				},
			};
		}

		protected override async void AcceptEula()
		{
			try
			{
				var request = new Request()
				{
					User = this.Model,
				};
				var response = await new SessionsController().ChangePasswordAsync(request);
				// A null response, user or error list skips this branch and falls through to the
				// status check.
				if (response?.User?.Errors?.Count > 0)
				{
					// Only the first reported error is shown.
					var error = response.User.Errors[0];
					var message = this.Localization.CommitmentPage.UnknownError;
					// The message is looked up in two levels, by field (On) and then by error kind
					// (Type); a miss at either level keeps the generic UnknownError text.
					if (this.Localization.SettingsChangePasswordPage.Errors.ContainsKey(error.On))
					{
						var dictionary = this.Localization.SettingsChangePasswordPage.Errors[error.On];
						if (dictionary.ContainsKey(error.Type))
						{
							message = dictionary[error.Type];
						}
					}
					await this.DisplayAlert(this.Localization.CommitmentPage.Error, message, this.Localization.CommitmentPage.Ok);
				}
				else if (response?.StatusCode != StatusCode.OK)
				{
					// A null response also lands here, since null does not equal OK.
					await this.DisplayAlert(this.Localization.CommitmentPage.Error, this.Localization.CommitmentPage.UnknownError, this.Localization.CommitmentPage.Ok);
				}
				else
				{
					// In this method, this is the one path that resolves the page, so
					// WaitForResult keeps waiting through failed attempts.
					this.SetResult(true);
				}
			}
			catch (Exception exception)
			{
				// Exceptions are logged and leave the result unset, so the user can try again.
				Ioc.Resolver.Resolve<ILoggingServiceProvider>().Error(exception.Message, exception);
			}
		}
	}
}
