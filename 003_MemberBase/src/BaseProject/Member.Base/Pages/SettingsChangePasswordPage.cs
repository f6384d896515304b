/*
 * Lets the member change their password through three masked entry cells whose text is bound to a
 * Password model. SetupControls creates the cells and their bindings by property name. SetupLayout
 * creates the model and sets it as the table's BindingContext, which gives those bindings their
 * source. The toolbar Save sends that model to the change-password endpoint, then shows the first
 * returned field error, a generic error or a success message.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Sessions.ChangePassword;
using Member.Base.Cells;
using Member.Base.Commands;
using Xamarin.Forms;
using EntryCell = Member.Base.Cells.EntryCell;
using TableView = App.Platform.Forms.Controls.TableView;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsChangePasswordPage))]
    public class SettingsChangePasswordPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        public static bool IsAvalaible { get; set; } = true;

        public EntryCell CurrentPasswordCell { get; set; }

        public EntryCell NewPasswordCell { get; set; }

        public EntryCell ConfirmNewPasswordCell { get; set; }

        protected TableView TableView { get; set; }

        protected Api.Models.Serialize.User.Password Model { get; set; }

        protected override void SetupControls()
        {
            Title = Localization.SettingsChangePasswordPage.Title;

            CurrentPasswordCell = new EntryCell
            {
                Label = Localization.SettingsChangePasswordPage.CurrentPasswordLabel,
                Placeholder = Localization.SettingsChangePasswordPage.CurrentPasswordPlaceholder,
                IsPassword = true
            };

            // The binding has only a path. Its source is the BindingContext set to Model in
            // SetupLayout, and Entry.Text binds two-way by default, so typing writes straight into
            // Model.CurrentPassword.
            CurrentPasswordCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Api.Models.Serialize.User.Password.CurrentPassword));

            NewPasswordCell = new EntryCell
            {
                Label = Localization.SettingsChangePasswordPage.NewPasswordLabel,
                Placeholder = Localization.SettingsChangePasswordPage.NewPasswordPlaceholder,
                IsPassword = true
            };

            NewPasswordCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Api.Models.Serialize.User.Password.NewPassword));

            ConfirmNewPasswordCell = new EntryCell
            {
                Label = Localization.SettingsChangePasswordPage.ConfirmNewPasswordLabel,
                Placeholder = Localization.SettingsChangePasswordPage.ConfirmNewPasswordPlaceholder,
                IsPassword = true
            };

            ConfirmNewPasswordCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Api.Models.Serialize.User.Password.PasswordConfirmation));
        }

        protected override void SetupLayout()
        {
            // A fresh Password model is created on each layout setup. Save sends this object, so
            // the request carries whatever the three entries hold when the button is tapped.
            Model = new Api.Models.Serialize.User.Password();

            TableView = new TableView
            {
                Root = new TableRoot("")
                {
                    new TableSection("")
                    {
                        CurrentPasswordCell,
                        NewPasswordCell,
                        ConfirmNewPasswordCell
                    }
                }
            };

            // Without this context the path-only bindings from SetupControls have no source, and
            // Model stays empty.
            TableView.BindingContext = Model;

            Content = new StackLayout
            {
                Children =
                {
                    TableView
                }
            };
        }

        protected override void SetupToolbar()
        {
            ToolbarElements.Add(new Button
            {
                StyleClass = new[] { "ToolbarLayoutButtonToolbarRectangleButton" },
                ClassId = "ToolbarRectangleButton",
                Command = new Command(async (arg) => await Save()),
                Text = Localization.SettingsChangePasswordPage.SaveButtonText
            });
        }

        /// <summary>
        /// Virtual, so a derived page can replace the save flow.
        /// </summary>
        protected virtual async Task Save()
        {
            var request = new Request
            {
                User = Model
            };

            var response = await new SessionsController().ChangePasswordAsync(request);

            // The null-conditional chain makes the comparison false when the response, its User or
            // its Errors list is null. Those cases fall through to the status check below.
            if (response?.User?.Errors?.Count > 0)
            {
                var error = response.User.Errors[0];
                var errorAlert = Localization.SettingsEditBillingAddressPage.UnknownError;
                try
                {
                    // Looks the message up by the first error's On value, then by its Type. A
                    // missing key or any other failure keeps the UnknownError text set above.
                    errorAlert = Localization.SettingsChangePasswordPage.Errors[error.On][error.Type];
                }
                catch
                {
                    //fallback to unknown error
                }
                await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, errorAlert, Localization.SettingsEditBillingAddressPage.Ok);
                return;
            }

            // A null response also fails this check, because null never equals StatusCode.OK.
            if (response?.StatusCode != StatusCode.OK)
            {
                await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, Localization.SettingsEditBillingAddressPage.UnknownError, Localization.SettingsEditBillingAddressPage.Ok);
                return;
            }

            await DisplayAlert(Localization.SettingsEditBillingAddressPage.Success, Localization.SettingsChangePasswordPage.SuccessMessage, Localization.SettingsEditBillingAddressPage.Ok);
        }
    }
}
