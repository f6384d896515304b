/*
 * Builds the settings screen as one borderless table section of three tappable rows and adds a
 * log-out button to the toolbar. Each row pushes its own page onto the navigation stack.
 * `SetupLayout` and `SetupToolbar` override hooks of `SettingsPage`, and the log-out action is the
 * inherited `LogOut` method.
 */
using Xamarin.Forms;
using App.Platform.Forms.Controls;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Pages.Feedback;

namespace Member.Base.Pages.Settings
{
    public class BraritroSettingsPage : SettingsPage
    {
        /// <summary>
        /// Replaces the page content with a stack that holds a single table, so nothing from the
        /// base layout stays on screen.
        /// </summary>
        protected override void SetupLayout()
        {
            Content = new StackLayout
            {
                Children =
                    {
                        new App.Platform.Forms.Controls.TableView
                        {
                            // Separators are hidden, so the three rows show no divider lines
                            // between them.
                            SeparatorVisibility = SeparatorVisibility.None,

                            Root = new TableRoot("")
                            {
                                new TableSection("")
                                {
                                    // Every row is a `CommandCell` whose command pushes a new
                                    // page. Each uses the page's own `Navigation` and passes null
                                    // as the second argument.
                                    new CommandCell
                                    {
                                        Label = Localization.SettingsPage.Profile,
                                        Command = new PushNavigationCommand<SettingsProfilePage>(Navigation, null)
                                    },

                                    new CommandCell
                                    {
                                        Label = Localization.SettingsPage.ChangePassword,
                                        Command = new PushNavigationCommand<SettingsChangePasswordPage>(Navigation, null)
                                    },

                                    new CommandCell
                                    {
                                        Label = Localization.SettingsPage.Feedback,
                                        Command = new PushNavigationCommand<FeedbackPage>(Navigation, null)
                                    }
                                }
                            }
                        }
                    }
            };
        }

        /// <summary>
        /// Adds to `ToolbarElements` without calling the base method, so this page's toolbar gets
        /// the log-out button from here.
        /// </summary>
        protected override void SetupToolbar()
        {
            // The lambda ignores the command argument and calls the inherited `LogOut`.
            ToolbarElements.Add(new Button
            {
                ClassId = "ToolbarRectangleButton",
                Command = new Command((object arg) => LogOut()),
                Text = Localization.SettingsPage.LogOut
            });
        }
    }
}
