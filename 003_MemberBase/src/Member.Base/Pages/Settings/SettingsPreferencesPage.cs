/*
 * Builds a preferences screen with the visible notification switches, one switch per linked client
 * for email redirection, and a default-location picker, and sends changes back to the server.
 * LoadPageAsync fetches the personal notification settings set and the user profile, then builds
 * one mixed list of NotificationSetting.Index, Item and SelectOptionCellViewModel objects.
 * TemplateSelector turns each of those objects into a switch cell or an option cell. Notification
 * toggles reach OnSettingPropertyChanged through PropertyChanged handlers, which are attached
 * after loading and on appearing and detached on disappearing, and are debounced for two seconds
 * before the whole set is posted. On iOS only, a bottom button requests a calendar subscription
 * link and opens it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Member.Base.Api.Controllers.Settings;
using Member.Base.ViewModels.Cells;
using App.Platform.Forms.Behaviors;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Cells;
using Member.Base.Services;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Profile.Show;
using Xamarin.Essentials;
using App.Platform.Api;
using NotificationSettingsSet = Member.Base.Api.Models.Serialize.NotificationSettingsSet;
using NotificationSetting = Member.Base.Api.Models.Serialize.NotificationSetting;
using Location = Member.Base.Api.Models.Serialize.Location;
using SubscribeCalendar = Member.Base.Api.Models.Profile.SubscribeCalendar;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsPreferencesPage))]
    public class SettingsPreferencesPage : AsyncBaseListViewPageWithIntent<EmptyIntent, App.Platform.Forms.ViewCell>
    {
        /// <summary>
        /// Picker view model, created in LoadPageAsync; SelectedDefaultLocationHandler writes the
        /// chosen location's NameCode back into its Value so the cell label follows the selection.
        /// </summary>
        private SelectOptionCellViewModel _defaultLocationViewModel;
        public static bool IsAvailable { set; get; } = true;
		/// <summary>
		/// Holds the calendar button; OnCalendarClicked toggles its IsLoading flag around the
		/// request.
		/// </summary>
		protected LoadingStackLayout BottomLayout { set; get; }
        /// <summary>
        /// Stays null until a load succeeds, and the subscribe and unsubscribe helpers do nothing
        /// while it is null, so an OnAppearing that runs before loading attaches no handlers.
        /// </summary>
        protected NotificationSettingsSet.Index NotificationsSet { get; set; }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            Title = Localization.SettingsPage.Preferences.ToUpper();

            // The selector picks a cell per item type, which lets the single ItemsSource mix
            // notification settings, linked-client rows and the location picker.
            ListView.ItemTemplate = new TemplateSelector(Navigation);
            // The layout is made visible only when the runtime platform is iOS, and it is assigned
            // to BottomLayout in the same expression so the click handler can reach it.
            ContentStackLayout.Children.Add(BottomLayout = new LoadingStackLayout
            {
                IsVisible = Device.RuntimePlatform == Device.iOS,
                ClassId = "BottomButtonStack",
                StyleClass = new[] { "BottomButtonStack" },
                Children =
                {
                    new Button
                    {
                        StyleClass = new[] { "BottomButtonStackButton" },
                        Text = Localization.SettingsPreferencesPage.SubscribeCalendar.ToUpper(),
                        Command = new Command(OnCalendarClicked),
                    },
                }
            });
        }

        protected override async System.Threading.Tasks.Task LoadPageAsync()
        {
            // The two requests run one after the other, and the page fails unless both return OK.
            var notificationsResponse = await new NotificationSettingsSetsController().PersonalAsync();
            var profileResp = await new ProfileController().ShowAsync();
            if (notificationsResponse.StatusCode != StatusCode.OK ||
                profileResp.StatusCode != StatusCode.OK)
            {
                OnPageFailed();
                return;
            }
            NotificationsSet = notificationsResponse.NotificationSettingsSet;

            var data = FilterVisibleSettings(NotificationsSet.NotificationSettings);
            // The flag is compared with true, so a null or false value leaves the global switch
            // editable.
            if (NotificationsSet.GlobalNotificationsEnabledByLeadClient == true)
            {
                // When a lead client redirects notifications, the global switch is locked and its
                // disabled text is RedirectedTo followed by LeadClientName.
                var setting = data.FirstOrDefault(x => x.Key == "global_notifications_enabled");
                if (setting != null)
                {
                    setting.IsAvailable = false;
                    setting.DisabledText = Localization.SettingsPreferencesPage.RedirectedTo + NotificationsSet.LeadClientName;
                }
            }

            // The list is typed as object because it mixes item types; the order is filtered
            // notification switches, then linked-client rows, then the location picker last.
            var sources = new List<object>(data);

            // A single token source factory is shared by every linked-client row built below.
            var userTokenSourceFactory = SettingsPermissionsPage.Item.BuildTokenSourceFactory();
            // client linked users
            var profile = profileResp.User;
            // A null LinkedClients list adds no rows; a null client name leaves only the
            // LinkedClientEmails suffix as the title.
            sources.AddRange(profile.LinkedClients?.Select(c =>
                new Item($"{c.Name?.Trim()}{Localization.SettingsPreferencesPage.LinkedClientEmails}",
                         profile.Id,
                         c.Id,
                         profile.HashedPermissions.BookFor,
                         profile.HashedPermissions.EmailRedirectionFor,
                         userTokenSourceFactory)
            ) ?? Enumerable.Empty<Item>());

            // Kept in a field so SelectedDefaultLocationHandler can turn a chosen id back into a
            // NameCode.
            _locations = Resolver.Resolve<IRuntimeSettingsService>().Locations.All;
            // The default location is preferred and the home location is the fallback; if neither
            // id matches, both the selected id and the shown value stay null.
            var currentLocation = _locations.FirstOrDefault(x => x.Id == profileResp.User.DefaultLocationId)
                                ?? _locations.FirstOrDefault(x => x.Id == profileResp.User.HomeLocationId);
            // The locations are copied into an object list because that list is bound to the
            // cell's OptionListProperty through OptionItems.
            var optionItems = new List<object>();
            optionItems.AddRange(_locations);
            _defaultLocationViewModel = new SelectOptionCellViewModel(
                currentLocation?.Id, SelectedDefaultLocationHandler)
            {
                OptionItems = optionItems,
                Title = Localization.SettingsPreferencesPage.DefaultLocation,
                Value = currentLocation?.NameCode,
            };
            sources.Add(_defaultLocationViewModel);

            ListView.ItemsSource = sources;
            // Handlers are attached here as well as in OnAppearing, because on first appearance
            // NotificationsSet was still null and nothing got subscribed.
            SubscribeSettingPropertyChanged();
        }

        private List<Location.Index> _locations;

        /// <summary>
        /// Only long values are handled. The label changes before the request is made, while the
        /// cached session profile changes only after an OK response.
        /// </summary>
        private async void SelectedDefaultLocationHandler(object obj)
        {
            if (obj is long id)
            {
                _defaultLocationViewModel.Value = _locations?.FirstOrDefault(x => x.Id == id)?.NameCode;
                var req = new Member.Base.Api.Models.Profile.Update.Request
                {
                    User = new Member.Base.Api.Models.Serialize.Profile.Form
                    {
                        DefaultLocationId = id,
                    }
                };
                var resp = await new ProfileController().UpdateAsync(req);
                if (resp.StatusCode == StatusCode.OK)
                {
                    Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUserProfile.DefaultLocationId = id;
                    // Runs after the new id has been stored in the session profile, so the current
                    // location is refreshed from the updated profile.
                    Resolver.Resolve<IRuntimeSettingsService>().Locations.UpdateCurrentLocation();
                }
            }
        }

        /// <summary>
        /// Keeps only settings whose key starts with global_notifications, matched
        /// case-insensitively under the current culture. Subclasses can widen this, and the
        /// subscribe and unsubscribe helpers reuse it so the handler sets they touch match.
        /// </summary>
        protected virtual List<NotificationSetting.Index> FilterVisibleSettings(List<NotificationSetting.Index> list)
            => list.Where(x => x.Key.StartsWith("global_notifications", StringComparison.CurrentCultureIgnoreCase))
                   .ToList();

        /// <summary>
        /// The finally block clears the loading state on every exit: the error alert, an exception,
        /// or the end of the five-second wait after the link opens.
        /// </summary>
        private async void OnCalendarClicked()
        {
            try
            {
                BottomLayout.IsLoading = true;
                var resp = await new ProfileController().SubscribeCalendarAsync(new SubscribeCalendar.Request { Force = true });
                if (resp.StatusCode != StatusCode.OK)
                {
                    await DisplayAlert(Localization.CommitmentPage.UnknownError, null,
                                       Localization.SettingsEditBillingAddressPage.Ok);
                    return;
                }

                // The Uri constructor throws on a null or malformed link; the finally block still
                // resets the loading flag.
                TalrilinObsolete.OpenUri(new Uri(resp.SubscribableCalendarLink));
                await Task.Delay(5000);
            }
            finally
            {
                BottomLayout.IsLoading = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This pairs with the unsubscribe in OnDisappearing, so handlers are attached only
            // while the page is showing.
            SubscribeSettingPropertyChanged();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnsubscribeSettingPropertyChanged();
        }

        public override void AddStyleDictionary(bool enableStyles = false)
        {
            // The argument is ignored and styles are always enabled.
            base.AddStyleDictionary(true);
        }

        public class TemplateSelector : DataTemplateSelector
        {
            private INavigation _navigation;

            public DataTemplate SwitchCellTemplate { get; set; }
            public DataTemplate OptionCellTemplate { get; set; }

            public TemplateSelector(INavigation navigation)
            {
                _navigation = navigation;
                // Cells bind by property name, and the local Item class exposes Name as its Title
                // so the switch cell can read it.
                SwitchCellTemplate = new DataTemplate(
                    () => new Member.Base.Cells.SwitchCell(nameof(Item.Name),
                                         nameof(SettingsPermissionsPage.Item.IsEnabled),
                                         nameof(SettingsPermissionsPage.Item.IsAvailable),
                                         nameof(SettingsPermissionsPage.Item.DisabledText))
                );
                // Each location option is shown by its Name and identified by its Id.
                OptionCellTemplate = new DataTemplate(
                    () => new SelectOptionCell<object>(_navigation, null, null)
                    {
                        TitlePropertyName = "Name",
                        ValuePropertyName = "Id",
                    }
                );
                // Title feeds both the picker page title and the cell label.
                OptionCellTemplate.SetBinding(SelectOptionCell<object>.PageTitleProperty, "Title");
                OptionCellTemplate.SetBinding(SelectOptionCell<object>.OptionListProperty, "OptionItems");
                OptionCellTemplate.SetBinding(SelectOptionCell<object>.SelectedOptionProperty, "SelectedItem");
                OptionCellTemplate.SetBinding(SelectOptionCell<object>.LabelProperty, "Title");
                OptionCellTemplate.SetBinding(SelectOptionCell<object>.ValueProperty, "Value");
            }

            /// <summary>
            /// Returns null for any type other than the three handled.
            /// </summary>
            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                if (item is NotificationSetting.Index || item is Item)
                    return SwitchCellTemplate;
                if (item is SelectOptionCellViewModel)
                    return OptionCellTemplate;
                return null;
            }
        }

        /// <summary>
        /// This row uses the email-redirection id list as its control list, so toggling it acts on
        /// email redirection for that client.
        /// </summary>
        private class Item : SettingsPermissionsPage.Item
        {
            public Item(string title, long userId, long clientId,
                        List<long> bookFor, List<long> emailRedirectionFor,
                        Func<CancellationTokenSource> refreshTokenSource)
                : base(title, userId, clientId, bookFor, emailRedirectionFor, refreshTokenSource) {}

            protected override List<long> ControlList => _emailRedirectionFor;

            public string Name => Title;
        }

        /// <summary>
        /// Debounce token for notification saves; each new change cancels the pending save.
        /// </summary>
        private CancellationTokenSource _settingChangedTokenSource;

        private void SubscribeSettingPropertyChanged()
        {
            if (NotificationsSet == null)
                return;

            // Detaching first keeps repeated calls, such as a load followed by OnAppearing, from
            // attaching the handler twice.
            UnsubscribeSettingPropertyChanged();
            foreach (var setting in FilterVisibleSettings(NotificationsSet.NotificationSettings))
                setting.PropertyChanged += OnSettingPropertyChanged;
        }

        private void UnsubscribeSettingPropertyChanged()
        {
            if (NotificationsSet == null)
                return;

            foreach (var setting in FilterVisibleSettings(NotificationsSet.NotificationSettings))
                setting.PropertyChanged -= OnSettingPropertyChanged;
        }

        /// <summary>
        /// Reacts only to IsEnabled changes. Because the method is async void, an exception from
        /// the update request is not returned to any caller.
        /// </summary>
        protected virtual async void OnSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(NotificationSetting.Index.IsEnabled))
                return;

            // At least one global_notifications setting must stay on. When the last one is
            // switched off, it is switched back on with its handler detached, so the revert does
            // not re-enter this method, and an alert explains why.
            if (NotificationsSet.NotificationSettings.Where(x => x.Key.StartsWith("global_notifications",
                                                                StringComparison.CurrentCultureIgnoreCase))
                                                     .All(x => !x.IsEnabled))
            {
                var changed = (NotificationSetting.Index)sender;
                changed.PropertyChanged -= OnSettingPropertyChanged;
                changed.IsEnabled = true;
                changed.PropertyChanged += OnSettingPropertyChanged;
                await DisplayAlert(null,
                                   Resolver.Resolve<Localization>().Notifications.OneMustBeOn,
                                   Resolver.Resolve<Localization>().OccurrencePage.Ok);
                return;
            }

            // Example: a toggle at 0s and another at 1s. At 2s the first call sees its token
            // cancelled and returns, and at 3s the second call sends one request carrying both
            // changes.
            _settingChangedTokenSource?.Cancel();
            _settingChangedTokenSource = new CancellationTokenSource();
            var cancellationToken = _settingChangedTokenSource.Token;
            await Task.Delay(2000);
            if (cancellationToken.IsCancellationRequested)
                return;
            // A null set id is sent as 0. Every setting in the set is posted, including ones the
            // filter hides, built from their current in-memory values.
            var resp = await new NotificationSettingsSetsController().UpdateAsync(
                NotificationsSet.Id ?? 0,
                new Member.Base.Api.Models.NotificationSettingsSet.Update.Request { NotificationSettingsSet = new Member.Base.Api.Models.Serialize.NotificationSettingsSet.Form
                {
                    Id = NotificationsSet.Id,
                    ClubId = NotificationsSet.ClubId,
                    UserId = NotificationsSet.UserId,
                    NotificationSettingsAttributes = NotificationsSet.NotificationSettings?.Select(s => new
                            NotificationSetting.Form
                        {
                            Id = s.Id,
                            Key = s.Key,
                            ToClient = s.ToClient,
                            ToSystem = s.ToSystem,
                            ToTrainer = s.ToTrainer,
                            ToManager = s.ToManager,
                            ToPtManager = s.ToPtManager,
                            ToAccountant = s.ToAccountant,
                            ToContentUser = s.ToContentUser,
                            ToSelfEmployed = s.ToSelfEmployed,
                            ToSjdAccountant = s.ToSjdAccountant,
                            ToAdministrator = s.ToAdministrator,
                            ToContentProvider = s.ToContentProvider,
                            ToFrontHouseManager = s.ToFrontHouseManager,
                            ToIndependentTrainer = s.ToIndependentTrainer,
                            NotificationSettingsSetId = s.NotificationSettingsSetId,
                        }).ToList()
                }});
        }
    }
}
