/*
 * Shows client permissions as a list of toggles and saves each change to the server after a short
 * delay. The template selector gives each Item a switch cell and gives any other list entry a
 * header. Each Item adds or removes its client id in a shared id list and then starts a delayed
 * request that sends both lists. A newer toggle made through the same token factory cancels a
 * pending one. A failed request rolls back the toggle on the main thread, and a successful one
 * starts a background login.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Platform.Forms;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Profile.Permissions;
using Member.Base.Api.Models.Serialize.Client;
using Member.Base.Api.Models.Serialize.Profile;
using Member.Base.Cells;
using Member.Base.Headers;
using Member.Base.Services;
using Xamarin.Forms;



using Controller = Member.Base.Api.Controllers.Users.ProfileController;
using SwitchCell = Member.Base.Cells.SwitchCell;

namespace Member.Base.Pages.Settings
{
    [Provides( typeof( SettingsPermissionsPage ) )]
    public partial class SettingsPermissionsPage : AsyncBaseListViewPageWithIntent<EmptyIntent, SwitchCell>
    {
        public static bool IsAvailable { get; set; } = true;

        private sealed class TemplateSelector : DataTemplateSelector
        {
            private readonly DataTemplate _itemTemplate = new DataTemplate(() => new SwitchCell("Title","IsEnabled",null,null));
            private readonly DataTemplate _separatorTemplate = new DataTemplate(() => new TextHeader());

            protected override DataTemplate OnSelectTemplate( object item, BindableObject container )
            {
                // Any object that is not an Item, including separator markers, is drawn as a
                // TextHeader.
                return ( item is Item ? _itemTemplate : _separatorTemplate );
            }
        }

        public class Item : INotifyPropertyChanged
        {
            private bool _isEnabled;
            private readonly long _userId;
            private readonly long _clientId;
            protected readonly List<long> _bookFor;
            protected readonly List<long> _emailRedirectionFor;
            private readonly Func<CancellationTokenSource> _refreshTokenSource;

            /// <summary>
            /// This is the list whose membership of the client id this item switches. The base
            /// class uses _bookFor, and a derived class may return another list.
            /// </summary>
            protected virtual List<long> ControlList => _bookFor;

            public Item(string title, long userId, long clientId, List<long> bookFor, List<long> emailRedirectionFor, Func<CancellationTokenSource> refreshTokenSource)
            {
                Title = title;
                _userId = userId;
                _clientId = clientId;
                _bookFor = bookFor;
                _emailRedirectionFor = emailRedirectionFor;
                _refreshTokenSource = refreshTokenSource;
                // The initial switch state comes from membership, so the client id must already be
                // in the list for the item to start enabled.
                _isEnabled = ControlList.Contains(clientId);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public string Title { get; }

            public bool IsAvailable { get; set; } = true;

            public string DisabledText { get; set; }

            public bool IsEnabled
            {
                get => _isEnabled;
                set
                {
                    if(_isEnabled == value)
                        return;

                    _isEnabled = value;

                    // Removing before adding keeps at most one copy of the id. For example, [5, 5]
                    // with id 5 enabled becomes [5].
                    ControlList.Remove(_clientId);

                    if(value)
                        ControlList.Add(_clientId);

                    // Calling the factory cancels the token it handed out before. Toggles at 0 s
                    // and at 1 s therefore send only one request, at about 2.5 s.
                    var tokenSource = _refreshTokenSource();
                    var token = tokenSource.Token;
                    Task.Run( async () =>
                    {
                        await Task.Delay(1500);
                        // Cancellation is checked only here, after the delay. A request that has
                        // already started is not stopped.
                        if(token.IsCancellationRequested) return;
                        await MakeUpdateRequest().ConfigureAwait(false);
                    } );
                }
            }

            /// <summary>
            /// Each factory holds one token source in its closure, so every item given the same
            /// factory shares the debounce.
            /// </summary>
            public static Func<CancellationTokenSource> BuildTokenSourceFactory()
            {
                CancellationTokenSource tokenSource = null;
                return () =>
                {
                    tokenSource?.Cancel();
                    tokenSource = new CancellationTokenSource();
                    return tokenSource;
                };
            }

            private async Task MakeUpdateRequest()
            {
                // Both lists are sent whole, so one request carries every pending change to either
                // list.
                var response = await new Controller().PermissionsAsync( new Request
                {
                    User = new Request.UserHash
                    {
                        Id = _userId,
                        HashedPermissions = new Request.UserHash.HashedPermissionsHash
                        {
                            Client = new Request.UserHash.HashedPermissionsHash.ClientHash
                            {
                                EmailRedirectionFor = _emailRedirectionFor,
                                BookFor = _bookFor,
                            }
                        }
                    }
                } );

                if( response.StatusCode != App.Platform.Api.StatusCode.OK )
                {
                    // The rollback runs on the main thread because it changes state that the UI
                    // binds to and raises PropertyChanged.
                    Device.BeginInvokeOnMainThread( async () =>
                    {
                        // The stored flag is flipped back, and list membership is rebuilt from it
                        // in the same remove-then-add way.
                        _isEnabled = !_isEnabled;
                        ControlList.Remove( _clientId );
                        if( _isEnabled )
                            ControlList.Add( _clientId );
                        PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( nameof( IsEnabled ) ) );

                        var localization = Resolver.Resolve<Localization>();
                        await Application.Current.MainPage.DisplayAlert( localization.SettingsEditBillingAddressPage.Error, localization.SettingsEditBillingAddressPage.UnknownError, localization.SettingsEditBillingAddressPage.Ok );
                    } );
                    return;
                }

                // On success, the application's background login runs for the current session
                // user.
                var application = Resolver.Resolve<App.Platform.Forms.Application>() as Application;
                await application.ProceedBackgroundLogin( Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser.Id, false );
            }
        }
    }
}
