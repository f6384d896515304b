/*
 * Defines the intent passed to the address edit page; its Type says whether the billing or the
 * shipping address is to be edited.
 */
using System;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Xamarin.Forms;
using Member.Base.Api.Models.Serialize.Profile;
using Xamarin.Essentials;
using App.Platform.Forms.Controls;
using Member.Base.Cells;
using Member.Base.Api.Controllers.Lookups;
using Member.Base.Api.Models.Serialize.Country;
using Xamarin.Forms.Internals;
using Member.Base.Resources;

namespace Member.Base.Pages.Settings
{
    public class EditBillingAddressIntent : EmptyIntent
    {
        public EditBillingAddressIntentType Type { get; set; }
    }
}
