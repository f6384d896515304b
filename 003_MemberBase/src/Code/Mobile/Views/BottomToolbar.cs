/*
 * Builds a horizontal toolbar with a left button, a title label in the middle and a right button,
 * plus subclasses that wire those buttons to popup submenus. A button is visible only when it is
 * built with a command. Subclasses replace the commands and visibility after the base constructor
 * has run. LinkedClientsBottomToolbar lists the linked clients from the runtime settings service.
 * It stores the chosen client as current, refreshes the title and raises a callback.
 * ProductsBottomToolbar shows two fixed package-page entries, and SocialBottomToolbar adds one
 * entry for each social URL configured for the current club.
 */
using App.Platform.Api;
using App.Platform.Commands.Navigation;
using App.Platform.Ioc;
using Member.Base.Commands;
using Member.Base.Resources;
using Member.Base.Services;
using static Member.Base.Views.Submenu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Client = Member.Base.Api.Models.Serialize.Client.Index;


namespace Member.Base.Views
{
    public class BottomToolbar : BaseBottomToolbar
    {
        /// <summary>
        /// Button that appears on the left side of the toolbar.
        /// </summary>
        public Xamarin.Forms.Button LeftButton { get; set; }

        /// <summary>
        /// Title of the toolbar that appears in the middle.
        /// </summary>
        public Xamarin.Forms.Label TitleLabel { get; set; }

        /// <summary>
        /// Button that appears on the right side of the toolbar.
        /// </summary>
        public Xamarin.Forms.Button RightButton { get; set; }

        /// <summary>
        /// Forwards to TitleLabel in both directions, so the label must already exist when the
        /// title is read or written.
        /// </summary>
        public override string Title
        {
            get { return TitleLabel.Text; }
            set { TitleLabel.Text = value; }
        }

        // Use Xamarin's Stack Layout behavior to position values in a horizontal manner.
        public BottomToolbar(Xamarin.Forms.Command leftButtonCommand, Xamarin.Forms.Command rightButtonCommand)
        {
            // A null command hides the button, but its wrapper stays in the layout;
            // SocialBottomToolbar passes null for both, so both buttons start hidden until it
            // re-enables the left one.
            LeftButton = new Xamarin.Forms.Button
            {
                ClassId = "Left",
                Command = leftButtonCommand,
                IsVisible = leftButtonCommand != null
            };

            TitleLabel = new Xamarin.Forms.Label();

            RightButton = new Xamarin.Forms.Button
            {
                ClassId = "Right",
                Command = rightButtonCommand,
                IsVisible = rightButtonCommand != null
            };

            this.ClassId = "BottomToolbar";
            this.Orientation = Xamarin.Forms.StackOrientation.Horizontal;
            // Each button sits in its own StackLayout, and the Left, Title, Right order of these
            // Add calls gives the left-to-right order under the horizontal orientation.
            this.Children.Add(new Xamarin.Forms.StackLayout { Children = { LeftButton } });
            this.Children.Add(TitleLabel);
            this.Children.Add(new Xamarin.Forms.StackLayout { Children = { RightButton } });
        }
    }


    public class LinkedClientsBottomToolbar : BottomToolbar
    {
        /// <summary>
        /// Invoked only after the chosen client is saved as current and the title is refreshed;
        /// when it is null, nothing is raised.
        /// </summary>
        public Action<Client> OnBookingClientChanged;

        /// <summary>
        /// Identity by default; a non-null formatter from the constructor replaces it, and it is
        /// applied to the toolbar title and to every submenu entry title.
        /// </summary>
        protected Func<string, string> processUserName = (string name) => name;

        /// <summary>
        /// The right slot gets null, so RightButton starts hidden and is then set up below as the
        /// linked-clients button.
        /// </summary>
        public LinkedClientsBottomToolbar(Xamarin.Forms.Command menuCommand = null, Func<string, string> processUserName = null) : base(menuCommand, null)
        {
            if (processUserName != null)
            {
                this.processUserName = processUserName;
            }

            // Runs after processUserName is assigned, so the first title already goes through the
            // supplied formatter.
            UpdateTitleLabelText();

            // Booking clients button.
            RightButton.Command = new Xamarin.Forms.Command(ShowLinkedClientsPopup);
            // If All is null, the lifted comparison null > 1 is false and the button stays hidden;
            // with one client (1 > 1) it is also hidden, and only two or more show it.
            RightButton.IsVisible = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.All?.Count > 1;
            RightButton.StyleId = "Booking Clients Button";
        }

        /// <summary>
        /// Each entry's command captures its own client, so picking an entry passes that exact
        /// client to BookingClientChanged.
        /// </summary>
        protected async void ShowLinkedClientsPopup()
        {
            var clients = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.All?.Select(client => new Submenu.SubmenuItem()
            {
                Title = processUserName.Invoke(client.Name),
                Command = new Xamarin.Forms.Command(() => BookingClientChanged(client))
            }).ToList();

            await new Submenu()
            {
                Title = Resolver.Resolve<Localization>().SchedulePage.LinkedClientsSubmenu.Title,
                Entries = clients
            }.ShowAsync();
        }

        /// <summary>
        /// Saving comes first because UpdateTitleLabelText reads Current back from the settings
        /// service to build the title.
        /// </summary>
        protected void BookingClientChanged(Client client)
        {
            // Save the client to on-device for future use.
            Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current = client;

            UpdateTitleLabelText();
            if (OnBookingClientChanged != null) { OnBookingClientChanged(client); }
        }

        public void UpdateTitleLabelText()
        {
            // With no current client, Current?.Name yields null, and the default identity
            // formatter then sets the label text to null.
            this.TitleLabel.Text = processUserName.Invoke(Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current?.Name);
        }
    }


    public class ProductsBottomToolbar : BottomToolbar
    {
        /// <summary>
        /// ShowBottomMenu is static because instance members cannot be referenced in a base
        /// constructor argument.
        /// </summary>
        public ProductsBottomToolbar() : base(new Xamarin.Forms.Command(ShowBottomMenu), null)
        {

        }

        protected static async void ShowBottomMenu()
        {
            var menu = new Submenu
            {
                Entries =
                {
                    new Submenu.SubmenuItem()
                    {
                        Title = Resolver.Resolve<Localization>().ServicePackagesPage.BottomTitle,
                        Command = new DetailNavigationCommand<Pages.ServicePackage.ServicePackagesPage>()
                    },
                    new Submenu.SubmenuItem()
                    {
                        Title = Resolver.Resolve<Localization>().ClientServicePackagesPage.BottomTitle,
                        Command = new DetailNavigationCommand<Pages.ServicePackage.ClientServicePackagesPage>()
                    }
                }
            };

            await menu.ShowAsync();
        }
    }

    public class SocialBottomToolbar : BottomToolbar
    {
        /// <summary>
        /// Used only by SwitchNavigationCommand, when socials are not placed on the menu layout.
        /// </summary>
        public Xamarin.Forms.INavigation navigation;

        public SocialBottomToolbar(Xamarin.Forms.INavigation navigation) : base(null, null)
        {
            this.navigation = navigation;

            // The base constructor hid LeftButton because it was given null, so the command is
            // attached here and visibility is forced on.
            this.LeftButton.Command = new Xamarin.Forms.Command(ShowBottomMenu);
            this.LeftButton.IsVisible = true;
        }

        protected async void ShowBottomMenu()
        {
            var menu = new Submenu();
            // An entry is added only for a non-blank URL, so a club with no social URLs gets a
            // menu with no entries.
            var clubSettings = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings;

            if (!string.IsNullOrWhiteSpace(clubSettings.FacebookUrl))
            {
                menu.Entries.Add(new SubmenuItem()
                {
                    Title = Resolver.Resolve<Localization>().FacebookPage.Title,
                    Command = GetNavigationCommand<Pages.Social.FacebookPage>()
                });
            }

            if (!string.IsNullOrWhiteSpace(clubSettings.InstagramUrl))
            {
                menu.Entries.Add(new SubmenuItem()
                {
                    Title = Resolver.Resolve<Localization>().InstagramPage.Title,
                    Command = GetNavigationCommand<Pages.Social.InstagramPage>()
                });
            }

            if (!string.IsNullOrWhiteSpace(clubSettings.TwitterUrl))
            {
                menu.Entries.Add(new SubmenuItem()
                {
                    Title = Resolver.Resolve<Localization>().TwitterPage.Title,
                    Command = GetNavigationCommand<Pages.Social.TwitterPage>()
                });
            }

            await menu.ShowAsync();
        }

        private ICommand GetNavigationCommand<TPage>()
            where TPage : App.Platform.Forms.Pages.ContentPage
        {
            // On the menu layout, the page opens as a detail page; otherwise the toolbar's own
            // navigation is used to switch to it.
            if (UIConfig.IsSocialsOnMenuLayout)
            {
                return new DetailNavigationCommand<TPage>();
            }
            else
            {
                return new SwitchNavigationCommand<TPage>(navigation);
            }
        }
    }
}
