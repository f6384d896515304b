/*
 * Loads the data behind the address editor. It titles the page from the intent type and fetches
 * the user's profile form and the country list. It then binds the table either to the form itself
 * (billing) or to its ShippingAddress (shipping), using the controls built in SetupControls. Save
 * runs this again after a successful update.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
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

namespace Member.Base.Pages.Settings
{
    [Provides( typeof( SettingsEditBillingAddressPage ) )]
    public partial class SettingsEditBillingAddressPage : AsyncContentPageWithIntent<EditBillingAddressIntent>
    {
        /// <summary>
        /// Replaced on every load by a new object from the profile API, so references taken earlier
        /// no longer point at the bound data.
        /// </summary>
        public User Model { get; set; }
        public List<Index> CountriesList { get; set; }

        protected override async Task LoadPageAsync()
        {
            Title = Intent.Type == EditBillingAddressIntentType.Billing ? Localization.SettingsEditBillingAddressPage.BillingTitle : Localization.SettingsEditBillingAddressPage.ShippingTitle;
            Model = ( await new ProfileController().ShowAsync( null ) ).User;
            Model.PopulateShippingAddress();
            CountriesList = ( await new CountriesController().IndexAsync( null ) ).Countries;
            CountryCell.OptionList = CountriesList;

            if( Intent.Type == EditBillingAddressIntentType.Billing )
            {
                ( BillingAsShippingSwitch.Parent as View ).IsVisible = false;
                TableView.BindingContext = Model;
            }
            else
            {
                // If this assignment changes the switch, its Toggled handler fires, which calls
                // SetBillingAddressAsShipping and locks the table.
                BillingAsShippingSwitch.IsToggled = Model.IsBillingAsShipping;
                TableView.BindingContext = Model.ShippingAddress;
            }
        }
    }
}
