/*
 * Builds the settings menu as a single table section of tappable cells. A cell is added only when
 * its condition holds, so those conditions decide which entries appear, and the order of the Add
 * calls decides their order. Most entries depend on a sub-page's static availability flag and
 * navigate to that page. The tutorial entry depends on configured tutorial assets, and the
 * permissions entry also needs linked clients in the current session.
 */
using System;
using App.Platform.Commands.Navigation;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Cells;
using Member.Base.Pages.Commitment;
using Member.Base.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

using TableView = App.Platform.Forms.Controls.TableView;

namespace Member.Base.Pages.Settings
{
    [Provides( typeof( SettingsPage ) )]
    public partial class SettingsPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        public SettingsPage()
        {
            Title = Localization.SettingsPage.Title;
        }

        protected override void SetupLayout()
        {
            // Kept in the Selection property so other members of the partial class can reach the
            // section.
            Selection = new TableSection( "" );

            if( SettingsProfilePage.IsAvailable )
            {
                // Menu labels are upper-cased with ToUpper, except the tutorial label, which is
                // used exactly as localized.
                Selection.Add( new CommandCell
                {
                    Label = Localization.SettingsPage.Profile.ToUpper(),
                    Command = new NavigationCommand<EmptyIntent, SettingsProfilePage>( Navigation ),
                } );
            }

            if( SettingsBillingPage.IsAvailable )
            {
                Selection.Add( new CommandCell
                {
                    Label = Localization.SettingsPage.Billing.ToUpper(),
                    Command = new NavigationCommand<EmptyIntent, SettingsBillingPage>( Navigation ),
                } );
            }

            if( SettingsChangePasswordPage.IsAvalaible )
            {
                Selection.Add( new CommandCell
                {
                    Label = Localization.SettingsPage.ChangePassword.ToUpper(),
                    Command = new NavigationCommand<EmptyIntent, SettingsChangePasswordPage>( Navigation ),
                } );
            }

            // Instead of pushing a page, this entry replaces the app's main page, waits for the
            // tutorial page's result and then shows the root page. ShowRootPage runs only after
            // WaitForResult completes.
            if( UIConfig.TutorialAssets != null )
            {
                Selection.Add( new CommandCell
                {
                    Label = Localization.AppTutorial,
                    Command = new Command( async () =>
                    {
                        var application = Resolver.Resolve<App.Platform.Forms.Application>() as Application;
                        var page = Resolver.Resolve<TutorialCommitmentPage>();
                        application.SetMainPage( page );
                        await page.WaitForResult();
                        application.ShowRootPage();
                    } )
                } );
            }

            if( SettingsPreferencesPage.IsAvailable )
            {
                Selection.Add( new CommandCell
                {
                    Label = Localization.SettingsPage.Preferences.ToUpper(),
                    Command = new NavigationCommand<EmptyIntent, SettingsPreferencesPage>( Navigation ),
                } );
            }

            if( SettingsPermissionsPage.IsAvailable )
            {
                var runtime = Resolver.Resolve<IRuntimeSettingsService>();

                // Null-conditional access makes the test false when there is no profile or no
                // linked-client list, so the entry needs at least one linked client. The check
                // runs once, when the layout is built.
                if( runtime.Session.CurrentUserProfile?.LinkedClients?.Count > 0 )
                {
                    Selection.Add( new CommandCell
                    {
                        Label = Localization.SettingsPage.Permissions.ToUpper(),
                        Command = new NavigationCommand<EmptyIntent, SettingsPermissionsPage>( Navigation ),
                    } );
                }
            }

            var tableView = new TableView
            {
                Root = new TableRoot()
                {
                    Selection,
                }
            };

            Content = new StackLayout()
            {
                Children =
                {
                    tableView,
                }
            };
        }
    }
}
