/*
 * Builds the permissions list as one flat list that mixes header strings with switch items, and
 * the TemplateSelector renders these as headers or switch cells. The first section covers the
 * signed-in user's permissions over every linked client. Each later section covers one linked
 * client's permissions over the user and over the other linked clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Profile.Permissions;
using Member.Base.Api.Models.Serialize.Client;
using Member.Base.Api.Models.Serialize.NotificationSettingsSet;
using Member.Base.Api.Models.Serialize.Profile;
using Member.Base.Cells;
using Member.Base.Services;
using Xamarin.Forms;



using Controller = Member.Base.Api.Controllers.Users.ProfileController;
using Client = Member.Base.Api.Models.Serialize.Client.Index;
using Index = Member.Base.Api.Models.Serialize.NotificationSettingsSet.Index;

namespace Member.Base.Pages.Settings
{
    public partial class SettingsPermissionsPage
    {
        protected LoadingStackLayout BottomLayout { get; set; }

        protected Index NotificationsSet { get; set; }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            Title = Localization.SettingsPage.Permissions.ToUpper();
            // Replaces the single-cell template so strings become headers and Item objects become
            // switch cells.
            ListView.ItemTemplate = new TemplateSelector();
            ListView.HasUnevenRows = true;
        }

        protected override async Task LoadPageAsync()
        {
            var userProfile = ( await new Controller().ShowAsync( null ) )?.User;
            var items = new List<object>();
            // All items in the user's own section share this factory, so a toggle there cancels
            // the pending send of the previous toggle in that section.
            var tokenSourceFactory = Item.BuildTokenSourceFactory();
            
            items.Add( string.Format(Localization.SettingsPermissionsPage.WhoCanBookForPattern, Localization.SettingsPermissionsPage.I) );
            foreach( Client client in userProfile.LinkedClients )
            {
                // Insert keeps the user's section together. With linked clients A and B, A goes in
                // at 1; after A's section is appended, B goes in at 2. The result is header(I), A,
                // B, header(A), Me, B, header(B), Me, A.
                items.Insert(userProfile.LinkedClients.IndexOf( client ) + 1, new Item( client.Name, userProfile.Id, client.Id,
                    userProfile.HashedPermissions.BookFor, userProfile.HashedPermissions.EmailRedirectionFor, tokenSourceFactory ) );
                
                // Each client section gets its own factory, so its toggles debounce together but
                // separately from other sections.
                var tokenSourceTwo = Item.BuildTokenSourceFactory();
                items.Add( string.Format(Localization.SettingsPermissionsPage.WhoCanBookForPattern, client.Name) );
                // Here the roles swap: the client's id is the user id sent to the server, and the
                // signed-in user's id is looked up in the client's BookFor list.
                items.Add( new Item( Localization.SettingsPermissionsPage.Me, client.Id, userProfile.Id,
                    client.HashedPermissions.BookFor, client.HashedPermissions.EmailRedirectionFor, tokenSourceTwo ) );
                foreach( Client extraUser in userProfile.LinkedClients.Except(new[] {client}))
                {
                    items.Add( new Item( extraUser.Name, client.Id, extraUser.Id,
                        client.HashedPermissions.BookFor, client.HashedPermissions.EmailRedirectionFor, tokenSourceTwo ) );
                }
            }

            ListView.ItemsSource = items;
        }
    }
}
