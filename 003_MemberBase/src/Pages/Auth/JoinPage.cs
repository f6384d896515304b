/*
 * Builds a sign-up form that collects first name, surname, email and an optional home club, then
 * sends them through SessionsController and moves to a confirmation page on success. SetupControls
 * creates the controls, and SetupLayout places them in a RelativeLayout whose constraints read
 * KeyboardHeight. LoadPageAsync fills the club list that the club row's tap handler reads, and the
 * chosen club is kept in _selectedClub. When no club has been chosen, the static
 * DefaultHomeLocationId is sent instead. JoinSuccessPage shows the confirmation text and a button
 * that returns to the login page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Platform.Api;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Helpers;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Controllers;
using Member.Base.Api.Controllers.Clubs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using LocationsIndex = Member.Base.Api.Models.Locations.Index;
using SignUp = Member.Base.Api.Models.Sessions.SignUp;

namespace Member.Base.Pages.Auth
{
    [Provides(typeof(JoinPage))]
    public class JoinPage : AsyncContentPage
    {
        /// <summary>
        /// Static, so one value is shared by every JoinPage. Any code may set it, but only this
        /// class and its subclasses can read it. Join sends it only when no club has been picked.
        /// </summary>
        public static int? DefaultHomeLocationId { protected get; set; }

        public StackLayout OuterStackLayout { get; set; }
        public StackLayout InnerStackLayout { get; set; }

        public Image BackgroundImageControl { get; set; }

        public ExtendedEntry FirstNameEntry { get; set; }
        public ExtendedEntry SurnameEntry { get; set; }
        public ExtendedEntry EmailEntry { get; set; }
        
        public StackLayout SelectHomeLocationLayout { get; set; }
        public Label SelectHomeLocationLabel { get; set; }
        
        /// <summary>
        /// Filled by LoadPageAsync. It stays null if loading is skipped or fails, and the club
        /// row's tap then does nothing.
        /// </summary>
        private System.Collections.Generic.List<Api.Models.Serialize.Location.Index> _clubList;
        /// <summary>
        /// Club picked from the action sheet, and null until a pick is made. It is protected, so
        /// subclasses can read the pick.
        /// </summary>
        protected Api.Models.Serialize.Location.Index _selectedClub;

        public View JoinButton { get; set; }
        public View SignInButton { get; set; }

        public LoadingStackLayout JoinButtonLoadingStackLayout { get; set; }

        public Image PoweredByBrasaliaImage { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            BackgroundImageControl = new Image {}
                .SetStyleClass("BackgroundImageControl");

            SelectHomeLocationLabel = new Label
            {
                Text = Localization.JoinPage.SelectHomeLocationLabel
            };
            // Starts hidden here. LoadPageAsync fetches clubs only when this row is visible, so it
            // must be shown before the page loads for any clubs to be offered.
            SelectHomeLocationLayout = new StackLayout
            {
                Children =
                {
                    SelectHomeLocationLabel,
                    new Image { StyleId = "RightArrow" }
                },
                StyleId = "SelectHomeLocation",
                IsVisible = false,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = new Command(async () =>
                        {
                            // An empty or missing list gives an action sheet with nothing to pick,
                            // so the tap is ignored.
                            if (_clubList == null || !_clubList.Any())
                            {
                                return;
                            }
                            
                            // The sheet lists club names only, so the reply is either a tapped
                            // name or the cancel text.
                            var resp = await DisplayActionSheet(
                                Localization.JoinPage.SelectHomeLocationLabel,
                                Localization.JoinPage.CancelButton,
                                null,
                                _clubList.Select(c => c.Name).ToArray()
                            );

                            // Matched by text, so a club whose name equals the cancel text is
                            // treated as a cancel.
                            if (resp == Localization.JoinPage.CancelButton)
                            {
                                return;
                            }
                            
                            // If several clubs share the tapped name, the first one in list order
                            // wins.
                            _selectedClub = _clubList.FirstOrDefault(x => x.Name == resp);
                            
                            SelectHomeLocationLabel.Text = resp;
                        })
                    }
                }
            };

            FirstNameEntry = new ExtendedEntry {
                Placeholder = Localization.JoinPage.FirstnamePlaceholder,
                StyleId = "FirstNameEntry",
                IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Next,
            };
            
            SurnameEntry = new ExtendedEntry {
                Placeholder = Localization.JoinPage.SurnamePlaceholder,
                StyleId = "SurnameEntry",
                IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Next,
            };
            
            EmailEntry = new ExtendedEntry {
                Placeholder = Localization.JoinPage.EmailPlaceholder,
                StyleId = "EmailEntry",
                Keyboard = Keyboard.Email,
                IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Join
            };

            // Wrapped in the loading layout below so that Join can turn its busy state on and off.
            JoinButton = new Button
            {
                Text = Localization.JoinPage.JoinButtonText,
                Command = new Command(Join)
            };
            JoinButtonLoadingStackLayout = new LoadingStackLayout
            {
                Children = { JoinButton }
            };

            SignInButton = new Button {
                Text = Localization.JoinPage.SignInButtonText,
                Command = new Command(() => {
                    (Resolver.Resolve<App.Platform.Forms.Application>() as Application).ShowLoginPage(false);
                }),
                ClassId = "SignInButton"
            }.SetStyleClass("SignInButton");

            PoweredByBrasaliaImage = new Image { ClassId = "PoweredByBrasalia" };
        }

        protected override async Task LoadPageAsync()
        {
            await base.LoadPageAsync();

            // Relies on SetupControls having already created this layout.
            if (SelectHomeLocationLayout.IsVisible)
            {
                // Asks for non-hidden locations sorted by name, which gives the order the action
                // sheet shows.
                var response = await new LocationsController().IndexAsync(new LocationsIndex.Request 
                {
                    UnifiedSorting = new LocationsIndex.Request.UnifiedSortingHash
                    {
                        Name = true
                    },
                    UnifiedFilters = new LocationsIndex.Request.UnifiedFiltersHash
                    {
                        Hidden = false,
                    }
                });
                
                // On failure _clubList keeps its previous value, which is null on the first load.
                if (response.StatusCode != StatusCode.Success)
                {
                    return;
                }

                _clubList = response.Locations;
            }
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Wires the Return-key chain between the entries.
            SubscribeKeyboard();
            
            InnerStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    SelectHomeLocationLayout,
                    FirstNameEntry,
                    SurnameEntry,
                    EmailEntry,
                    JoinButtonLoadingStackLayout,
                    new StackLayout
                    {
                        ClassId = "Buttons",
                        Children = { SignInButton }
                    }
                }
            }.SetStyleClass("InnerStackLayout");

            OuterStackLayout = new StackLayout
            {
                Children =
                {
                    InnerStackLayout
                }
            };

            // The constraint lambdas read KeyboardHeight each time layout runs, and
            // OnKeyboardShown forces that rerun. The background keeps its full height but moves up
            // by the keyboard height. The form's height shrinks so that it fits above the
            // keyboard.
            Content = new RelativeLayout {};
            (Content as RelativeLayout).Children.Add(BackgroundImageControl,
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => -KeyboardHeight),
                Constraint.RelativeToParent( p => p.Width),
                Constraint.RelativeToParent( p => p.Height)
            );

            (Content as RelativeLayout).Children.Add(OuterStackLayout,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent( p => p.Width),
                Constraint.RelativeToParent( p => p.Height - KeyboardHeight)
            );

            // Right-aligns the image at half the page width, 20 units from the right edge and from
            // the keyboard top. For a 400 by 800 page with no keyboard, it is 200 wide and 38 high
            // (0.5 × 0.19 × 400), placed at x 180 and y 742.
            if (ShowPoweredByBrasaliaLogo())
            {
                var padding = 20;
                var aspect = 0.19;
                var cf = 0.5;
                (Content as RelativeLayout).Children.Add(PoweredByBrasaliaImage,
                    Constraint.RelativeToParent(p => p.Width - cf * p.Width - padding),
                    Constraint.RelativeToParent(p => p.Height - KeyboardHeight - cf * aspect * p.Width - padding),
                    Constraint.RelativeToParent(p => cf * p.Width),
                    Constraint.RelativeToParent(p => cf * aspect * p.Width)
                );
            }

            UpdateView();
        }

        /// <summary>
        /// Subclasses can override this to leave the image out. The check is made once, in
        /// SetupLayout.
        /// </summary>
        protected virtual bool ShowPoweredByBrasaliaLogo()
        {
            return true;
        }

        protected virtual async void Join()
        {
            // The busy state covers the whole request and is cleared only after the outcome has
            // been handled.
            JoinButtonLoadingStackLayout.IsLoading = true;

            // Name joins the two entries with a space, so A and B give "A B". HomeLocationId takes
            // the picked club's Id, else DefaultHomeLocationId, else null. With no pick and a
            // default of 7, it sends 7.
            var request = new SignUp.Request 
            {
                User = new SignUp.Request.UserHash {
                    Name = $"{FirstNameEntry.Text} {SurnameEntry.Text}",
                    Email = EmailEntry.Text,
                    HomeLocationId = _selectedClub?.Id ?? DefaultHomeLocationId ?? null
                }
            };

            var response = await new SessionsController().SignUpAsync(request);

            // On failure an alert is shown, and the entries keep their text so the user can retry.
            if (response.StatusCode == StatusCode.Success)
            {
                new RootNavigationCommand<EmptyIntent, JoinSuccessPage>().Execute(null);
            }
            else
            {
                await DisplayAlert(Localization.JoinPage.FailureAlert);
            }

            JoinButtonLoadingStackLayout.IsLoading = false;
        }

        /// <summary>
        /// Runs on the main thread because it changes layout. ForceLayout makes the RelativeLayout
        /// re-evaluate its constraints so the views follow the new KeyboardHeight.
        /// </summary>
        public override void OnKeyboardShown()
        {
            Device.BeginInvokeOnMainThread(() => {
                IOSAnimate(() => {
                    if (Content is RelativeLayout rl)
                    {
                        rl.ForceLayout();
                    }
                });
            });
        }

        protected virtual void SubscribeKeyboard()
        {
            // Return on each entry moves focus to the next one, and Return on the email entry
            // submits the form just as the Join button does.
            FirstNameEntry.Completed += (sender, e) => {
                SurnameEntry.Focus();
            };

            SurnameEntry.Completed += (sender, e) => {
                EmailEntry.Focus();
            };

            EmailEntry.Completed += (sender, e) => {
                Join();
            };
        }
    }

    /// <summary>
    /// Shown after a successful sign-up. Its only action goes back to the login page, passing true
    /// where JoinPage's sign-in button passes false.
    /// </summary>
    [Provides(typeof(JoinSuccessPage))]
    public class JoinSuccessPage : AsyncContentPage 
    {
        public Image BackgroundImageControl { get; set; }

        protected override void SetupControls() 
        {
            base.SetupControls();

            BackgroundImageControl = new Image {}
                .SetStyleClass("BackgroundImageControl");
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Places the background the same keyboard-aware way as JoinPage, but uses the lambda
            // overload of Add.
            Content = new RelativeLayout {};
            (Content as RelativeLayout).Children.Add(BackgroundImageControl,
                parent => 0,
                parent => -KeyboardHeight,
                parent => parent.Width,
                parent => parent.Height
            );

            var signInButton = new Button {
                Text = Localization.GettingStartedPage.GettingStartedButtonText,
                Command = new Command(() => {
                    (Resolver.Resolve<App.Platform.Forms.Application>() as Application).ShowLoginPage(true);
                }),
                ClassId = "SignIn"
            };
            
            var innerStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = Localization.JoinPage.MessageFirstPart,
                        ClassId = "BigWhiteText",
                        StyleClass = new[] { "BigWhiteText" }
                    },
                    new Label
                    {
                        Text = Localization.JoinPage.MessageSecondPart,
                        ClassId = "SmallWhiteText",
                        StyleClass = new[] { "SmallWhiteText" }
                    },
                    signInButton
                }
            }.SetStyleClass("InnerStackLayout");
            
            // The height excludes the keyboard, so the centred text and button stay above it.
            var stackLayout = new StackLayout {
                Children =
                {
                    innerStackLayout
                }
            };
            (Content as RelativeLayout).Children.Add(stackLayout,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height - KeyboardHeight)
            );
        }
    }
}
