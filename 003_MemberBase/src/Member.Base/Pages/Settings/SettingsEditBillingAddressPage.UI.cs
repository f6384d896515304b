/*
 * Builds the editor for one address. It lays out a table of entry cells that bind by property name
 * to whatever object LoadPageAsync sets as the table's binding context, along with a country
 * picker, a switch that uses the billing address as the shipping address, and a Save toolbar
 * button. SetupControls creates TableView, CountryCell and BillingAsShippingSwitch, and
 * SetupLayout places them. LoadPageAsync dereferences all three, so they must exist before
 * loading. Save sends Model to the profile API and reports the outcome in an alert.
 */
using System;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Lookups;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Profile.Update;
using Member.Base.Api.Models.Serialize.Country;
using Member.Base.Api.Models.Serialize.Profile;
using Member.Base.Cells;
using Member.Base.Headers;
using Xamarin.Forms;


using User = Member.Base.Api.Models.Serialize.Profile.Form;
using Client = Member.Base.Api.Models.Serialize.Client.Index;
using Index = Member.Base.Api.Models.Serialize.Country.Index;
using EntryCell = Member.Base.Cells.EntryCell;
using TableView = App.Platform.Forms.Controls.TableView;

namespace Member.Base.Pages.Settings
{
    public partial class SettingsEditBillingAddressPage
    {
        /// <summary>
        /// Created in SetupControls. LoadPageAsync later sets its BindingContext, which the cells
        /// inherit, and the switch handler enables or disables it.
        /// </summary>
        protected TableView TableView { get; set; }
        /// <summary>
        /// Placed inside its own StackLayout so LoadPageAsync can hide the whole row through the
        /// switch's Parent in billing mode.
        /// </summary>
        protected Switch BillingAsShippingSwitch { get; set; }
        /// <summary>
        /// Its OptionList is filled by LoadPageAsync once the country list has been fetched.
        /// </summary>
        protected SelectOptionCell<Index> CountryCell { get; set; }


        protected override void SetupControls()
        {
            var namecell = new EntryCell
            {
                Label = Localization.SettingsProfilePage.NameLabel,
                Placeholder = Localization.SettingsProfilePage.NamePlaceholder,
            };
            namecell.View.StyleId = "Name Cell";
            // nameof yields only the last segment, here Name, so the same path works whether
            // LoadPageAsync binds the table to the profile form or to its ShippingAddress.
            namecell.ValueEntry.SetBinding( Entry.TextProperty, nameof( Model.Name ) );

            var titlecell = new EntryCell
            {
                Label = Localization.SettingsProfilePage.TitleLabel,
                Placeholder = Localization.SettingsProfilePage.TitlePlaceholder,
            };
            titlecell.View.StyleId = "Title Cell";
            titlecell.ValueEntry.SetBinding( Entry.TextProperty, nameof( Model.Title ) );

            var mobilecell = new EntryCell
            {
                Label = Localization.SettingsProfilePage.MobileNumberLabel,
                Placeholder = Localization.SettingsProfilePage.MobileNumberPlaceholder,
            };
            mobilecell.View.StyleId = "Mobile No Cell";
            mobilecell.ValueEntry.SetBinding( Entry.TextProperty, nameof( Model.MobileNo ) );

            var address1cell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.Address1Label,
                Placeholder = Localization.SettingsProfilePage.Address1Placeholder,
            };
            address1cell.View.StyleId = "Address 1 Cell";
            address1cell.ValueEntry.SetBinding( Entry.TextProperty, nameof( Model.Address1 ) );

            var address2cell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.Address2Label,
                Placeholder = Localization.SettingsProfilePage.Address2Placeholder,
            };
            address2cell.View.StyleId = "Address 2 Cell";
            address2cell.ValueEntry.SetBinding( Entry.TextProperty, nameof( Model.Address2 ) );

            var townCell = new EntryCell
            {
                Label = Localization.SettingsProfilePage.TownLabel,
                Placeholder = Localization.SettingsProfilePage.TownPlaceholder,
            };
            townCell.View.StyleId = "Town Cell";
            townCell.ValueEntry.SetBinding( Entry.TextProperty, nameof( Model.Town ) );

            var postcodeCell = new EntryCell
            {
                Label = Localization.SettingsProfilePage.PostcodeLabel,
                Placeholder = Localization.SettingsProfilePage.PostcodePlaceholder,
            };
            postcodeCell.View.StyleId = "Postcode Cell";
            postcodeCell.ValueEntry.SetBinding( Entry.TextProperty, nameof( Model.Postcode ) );

            // Options are country Index objects. The cell is told which of their properties give
            // the title, description and value, and the lambda supplies Name as each option's
            // text.
            CountryCell = new SelectOptionCell<Index>( Navigation,
                Localization.SettingsProfilePage.CountryLabel,
                index => index.Name )
            {
                Label = Localization.SettingsProfilePage.CountryLabel,
                TitlePropertyName = nameof( Index.Name ),
                DescriptionPropertyName = nameof( Index.Description ),
                ValuePropertyName = nameof( Index.Id ),
            };
            CountryCell.View.StyleId = "Country Cell";
            // The binding is set on the cell itself rather than on an inner entry. The path
            // CountryId resolves against the table's binding context, like the entry cells.
            CountryCell.SetBinding( SelectOptionCell<Index>.SelectedOptionProperty, nameof( User.CountryId ) );

            // Order in the section is the on-screen order: title, name, country, both address
            // lines, town, postcode, then mobile.
            var tableRoot = new TableRoot("")
            {
                new TableSection("")
                {
                    titlecell,
                    namecell,
                    CountryCell,
                    address1cell,
                    address2cell,
                    townCell,
                    postcodeCell,
                    mobilecell,
                }
            };

            var tableView = new TableView
            {
                Root = tableRoot,
            };

            TableView = tableView;

            BillingAsShippingSwitch = new Switch { StyleClass = new[] { "UseBillingAsShippingLayoutSwitch" } };
            // Switching on calls SetBillingAddressAsShipping and locks the table, and switching
            // off calls RestorePreviousShippingAddress and unlocks it. LoadPageAsync assigns
            // IsToggled from the model, so this handler also runs during loading whenever that
            // assignment changes the switch, for example from off to true.
            BillingAsShippingSwitch.Toggled += ( sender, e ) =>
            {
                if( e.Value )
                {
                    Model.SetBillingAddressAsShipping();
                }
                else
                {
                    Model.RestorePreviousShippingAddress();
                }

                // The table stays read-only while the billing address is used for shipping. The
                // style class and ClassId follow the same state and are reset to null when the
                // table is editable again.
                TableView.IsEnabled = !e.Value;
                TableView.StyleClass = e.Value ? new[] { "TableViewDisabled" } : null;
                TableView.ClassId = e.Value ? "Disabled" : null;
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // The switch row sits below the table. For billing edits, LoadPageAsync hides this
            // inner StackLayout by casting the switch's Parent to View.
            Content = new StackLayout
            {
                Children =
                {
                    TableView,
                    new StackLayout
                    {
                        StyleClass = new[] { "UseBillingAsShippingLayout" },
                        ClassId = "UseBillingAsShippingLayout",
                        Children =
                        {
                            new Label
                            {
                                StyleClass = new[] { "UseBillingAsShippingLayoutLabel" },
                                Text = Localization.SettingsEditBillingAddressPage.UseBillingAsShippingLabel,
                            },
                            BillingAsShippingSwitch
                        }
                    }
                }
            };
        }

        protected override void SetupToolbar()
        {
            // Save runs through a Command, so tapping the button starts the async save without the
            // button awaiting it.
            ToolbarElements.Add( new Button
            {
                StyleClass = new[] { "ToolbarLayoutButtonToolbarRectangleButton" },
                ClassId = "ToolbarRectangleButton",

                Command = new Command( Save ),
                Text = Localization.SettingsProfilePage.SaveButtonText,
            } );
        }

        /// <summary>
        /// The request carries the whole Model rather than the table's current binding context, so
        /// shipping edits go out only as part of Model.
        /// </summary>
        public async void Save()
        {
            var request = new Request()
            {
                User = Model,
            };

            var response = await new ProfileController().UpdateAsync( request );
            // The null-conditional chain compares null with 0, which is false, so a null response,
            // User or Errors takes the success branch. Only the first error is reported.
            if( response?.User?.Errors?.Count > 0 )
            {
                var err = response.User.Errors[0];
                var erStr = Localization.SettingsEditBillingAddressPage.UnknownError;

                try
                {
                    // Looks up the message by the error's On and then its Type. Any exception from
                    // the lookup is swallowed by the empty catch, and the message stays
                    // UnknownError.
                    erStr = Localization.SettingsProfilePage.Errors[err.On][err.Type];
                }
                catch
                {
                }

                await DisplayAlert( Localization.SettingsEditBillingAddressPage.Error, erStr, Localization.SettingsEditBillingAddressPage.Ok );
            }
            else
            {
                // On success, the profile and country list are fetched again and the table is
                // rebound before the alert, so Model becomes the server's copy.
                await LoadPageAsync();
                await DisplayAlert( Localization.SettingsEditBillingAddressPage.Success, Localization.SettingsEditBillingAddressPage.SuccessMessage, Localization.SettingsEditBillingAddressPage.Ok );
            }
        }
    }
}
