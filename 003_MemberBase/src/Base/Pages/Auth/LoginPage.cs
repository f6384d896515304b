/*
 * Builds a username and password sign-in screen and sends the credentials to the sessions API.
 * SetupControls creates the entries and buttons and wires their events. SetupLayout then places
 * them in a RelativeLayout whose constraints read KeyboardHeight, so OnKeyboardShown only has to
 * force a relayout to move the form, background and bottom image above the keyboard. LogIn may
 * redirect to a staging server, checks connectivity, puts the login button into its loading state,
 * clears the stored account and authenticates, then hands the outcome to OnLoginSucceeded or
 * OnLoginFailed. Subclasses tune the page through virtual hooks for the join button, the bottom
 * image, the start animation and entry focus.
 */
using System;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using Member.Base.Api.Models.Sessions;
using Member.Base.Api.Models.Sessions.Auth;
using Xamarin.Forms;
using Member.Base.Api.Controllers;
using Member.Base.Extensions;
using SkiaSharp.Views.Forms;
using System.Collections.Generic;
using App.Platform.Ioc;
using App.Platform.Commands.Navigation;
using SkiaSharp;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Member.Base.Pages.Auth
{
    [Provides(typeof(LoginPage))]
    public class LoginPage : BaseLoginPage
    {
        public StackLayout OuterStackLayout { get; set; }
        public StackLayout InnerStackLayout { get; set; }
        public Image BackgroundImageControl { get; set; }
        public Image BlurredBackgroundImageControl { get; set; }
        public Image ClubLogoImage { get; set; }
        public Image LogoImage { get; set; }
        public ExtendedEntry LoginEntry { get; set; }
        public ExtendedEntry PasswordEntry { get; set; }
        public Button LoginButton { get; set; }
        public LoadingStackLayout LoginButtonLoadingStackLayout { get; set; }
        public Button ForgotPasswordButton { get; set; }
        public Button JoinButton { get; set; }
        public Image PoweredByBrasaliaImage { get; set; }

        public LoginPage()
        {
            ApplyStartAnimation();
        }

        protected override void SetupControls()
        {
            LoginEntry = new ExtendedEntry
            {
                AutomationId = "LoginEntryId",
                StyleClass = new[] { "RelativeLayoutStackLayoutStackLayoutExtendedEntry" },
                Placeholder = Localization.LoginPage.UsernamePlaceholder,
                Keyboard = Keyboard.Email,
                StyleId = "LoginEntry",
                IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Next,
            };

            // The handler reads PasswordEntry when the event fires, so creating that entry after
            // this line is fine; pressing Next on the username moves focus to the password.
            LoginEntry.Completed += (sender, e) => { PasswordEntry.Focus(); };

            PasswordEntry = new ExtendedEntry
            {
                AutomationId = "PassEntryId",
                StyleClass = new[] { "RelativeLayoutStackLayoutStackLayoutExtendedEntry" },
                Placeholder = Localization.LoginPage.PasswordPlaceholder,
                IsPassword = true,
                StyleId = "PasswordEntry",
                IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Done,
            };

            // Pressing Done in the password field runs the same command as tapping the login
            // button, so both paths go through LogIn.
            PasswordEntry.Completed += (sender, e) => { LoginButton.Command.Execute(null); };

            LoginButton = new Button
            {
                AutomationId = "LoginButtonId",
                StyleClass = new[] { "RelativeLayoutStackLayoutStackLayoutLoadingStackLayoutLoginButton" },
                Text = Localization.LoginPage.LoginButtonText,
                Command = new Command(LogIn),
                ClassId = "LoginButton",
            };

            // Wrapping the button lets LockScreen and UnlockScreen switch it into and out of a
            // loading state through IsLoading.
            LoginButtonLoadingStackLayout = new LoadingStackLayout();
            LoginButtonLoadingStackLayout.Children.Add(LoginButton);

            ForgotPasswordButton = new Button
            {
                StyleClass = new[] { "RelativeLayoutStackLayoutStackLayoutButtonForgotButton" },
                Text = Localization.LoginPage.ForgotPasswordButtonText,
                Command = new Command(ForgotPassword),
                ClassId = "ForgotButton",
            };
            
            // Opens JoinPage through a root navigation command with an empty intent; the button is
            // placed on the page only when ShowJoinNowButton returns true.
            JoinButton = new Button
            {
                StyleClass = new[] { "RelativeLayoutStackLayoutStackLayoutButtonJoinButton" },
                Text = Localization.LoginPage.JoinButtonText,
                Command = new RootNavigationCommand<EmptyIntent, JoinPage>(),
                ClassId = "JoinButton",
            };
            
            BackgroundImageControl = new Image
            {
                StyleClass = new[] { "BackgroundImageControl" },
            };

            BlurredBackgroundImageControl = new Image
            {
                StyleClass = new[] { "BlurredBackgroundImage" },
                ClassId = "BlurredBackgroundImage",
            };

            ClubLogoImage = new Image
            {
                StyleClass = new[] { "ClubLogo" },
                ClassId = "ClubLogo",
            };

            PoweredByBrasaliaImage = new Image
            {
                StyleClass = new[] { "ImagePoweredByBrasalia" },
                ClassId = "PoweredByBrasalia",
            };
            
            // Gaining and losing focus both go to the single OnEntryFocusChanged hook, which does
            // nothing here; an override can tell the two cases apart from the FocusEventArgs.
            LoginEntry.Focused += OnEntryFocusChanged;
            PasswordEntry.Focused += OnEntryFocusChanged;
            
            LoginEntry.Unfocused += OnEntryFocusChanged;
            PasswordEntry.Unfocused += OnEntryFocusChanged;
        }

        protected override void SetupLayout()
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            var buttonStackLayout = new StackLayout()
            {
                ClassId = "Buttons",
                Children =
                {
                    ForgotPasswordButton,
                }
            };
            
            // ShowJoinNowButton returns false here, so only the forgot-password button appears
            // unless a subclass overrides it.
            if (ShowJoinNowButton())
            {
                buttonStackLayout.Children.Add(JoinButton);
            }

            InnerStackLayout = new StackLayout
            {
                StyleClass = new[] { "RelativeLayoutStackLayoutStackLayout" },
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    LoginEntry,
                    PasswordEntry,
                    LoginButtonLoadingStackLayout,
                    buttonStackLayout,
                }
            };

            OuterStackLayout = new StackLayout
            {
                Children =
                {
                    InnerStackLayout,
                }
            };

            // The constraint lambdas are evaluated on each layout pass, so they pick up the
            // current KeyboardHeight. The background moves up by the keyboard height but keeps the
            // full page height. The form's height shrinks by the same amount, which keeps the
            // centred fields above the keyboard.
            Content = new RelativeLayout();

            (Content as RelativeLayout).Children.Add(
                BackgroundImageControl,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => -KeyboardHeight),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));
            (Content as RelativeLayout).Children.Add(
                OuterStackLayout,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height - KeyboardHeight));

            // The logo is added only when something has set LogoImage. It is a 150 by 150 square
            // centred horizontally and raised by half the keyboard height. With a height of 800
            // and no keyboard, y = (400 - 150) / 2 - 50 = 75; with a 300 keyboard it becomes 75 -
            // 150 = -75.
            if (LogoImage != null)
            {
                (Content as RelativeLayout).Children.Add(
                    LogoImage,
                    Constraint.RelativeToParent(p => (p.Width - 150) / 2),
                    Constraint.RelativeToParent(p => (p.Height / 2 - 150) / 2 - 50 - (float)KeyboardHeight / 2),
                    Constraint.RelativeToParent(p => 150),
                    Constraint.RelativeToParent(p => 150));
            }

            if (ShowPoweredByBrasaliaLogo())
            {
                // The image is anchored to the bottom-right corner with 20 units of padding, and
                // its height is 0.19 of its width. On a phone 400 wide, width = 200, height = 38
                // and x = 400 - 200 - 20 = 180, while y sits 38 + 20 above the top of the
                // keyboard.
                double padding = 20;
                double aspect = 0.19;
                double width = 0.5;

                // On tablets the image takes a third of the phone fraction, about 0.167 of the
                // page width.
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    width = width / 3;
                }

                (Content as RelativeLayout).Children.Add(PoweredByBrasaliaImage,
                    p => p.Width - width * p.Width - padding,
                    p => p.Height - KeyboardHeight - (width * aspect * p.Width) - padding,
                    p => width * p.Width,
                    p => width * aspect * p.Width);
            }
        }
        
        protected virtual bool ShowPoweredByBrasaliaLogo()
        {
            return true;
        }
        
        protected virtual bool ShowJoinNowButton()
        {
            return false;
        }

        /// <summary>
        /// BeginInvokeOnMainThread moves the relayout onto the main thread. Forcing layout re-runs
        /// the KeyboardHeight-based constraints, and doing it inside IOSAnimate wraps that move in
        /// IOSAnimate.
        /// </summary>
        public override void OnKeyboardShown()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IOSAnimate(() =>
                {
                    if (Content is RelativeLayout content)
                    {
                        content.ForceLayout();
                    }
                });
            });
        }

        /// <summary>
        /// Called from the constructor; the default Animate overload drives the callback from 0 to
        /// 1, so the blurred background fades in.
        /// </summary>
        protected virtual void ApplyStartAnimation()
        {
            BlurredBackgroundImageControl.Animate(
                "StartAnimation",
                (t) =>
                {
                    BlurredBackgroundImageControl.Opacity = t;
                });
        }

        /// <summary>
        /// async void, so callers such as the button command and BackdoorLoginAsUser do not wait
        /// for it to finish.
        /// </summary>
        public async void LogIn()
        {
            // This must run before the request is built, because it may strip the leading
            // character from LoginEntry.Text, which becomes Email.
            HandleLoginToDemo();

            var authRequest = new Request
            {
                Email = LoginEntry.Text,
                Password = PasswordEntry.Text,
                Roles = new List<string>
                {
                    "client",
                },
            };

            // When offline, a modal alert is shown whose retry command calls LogIn again. The
            // method returns before the button is locked or any request is sent.
            if (ShouldCheckInternetAvailability && !Resolver.Resolve<ConnectivityService>().IsInternetAvailable)
            {
                var alertPage = Resolver.Resolve<AlertPage>();
                alertPage.TryAgainCommand = new Command(LogIn);
                await Navigation.PushModalAsync(alertPage);
                return;
            }
            
            // The button is unlocked only on failure; after success it stays in its loading state,
            // and OnLoginSucceeded decides what follows.
            LockScreen();

            // The stored account is cleared before authenticating, so the new session does not
            // start on top of the old account's data.
            await (Resolver.Resolve<App.Platform.Forms.Application>() as Application).CleanAccountAsync();

            var sessionController = new SessionsController();
            var response = await sessionController.AuthAsync(authRequest);

            if (response.StatusCode == App.Platform.Api.StatusCode.Success)
            {
                await OnLoginSucceeded(response);
            }
            else
            {
                UnlockScreen();
                OnLoginFailed();
            }

        }

        private void HandleLoginToDemo()
        {
            if (LoginEntry?.Text != null && LoginEntry.Text.StartsWith("@") && !Resolver.Resolve<Member.Base.Api.Configuration>().BaseUrl.Contains("staging"))
            {
                var baseUrl = "https://staging.example";
                Resolver.Resolve<Member.Base.Api.Configuration>().BaseUrl = baseUrl;
                LoginEntry.Text = LoginEntry.Text.Remove(0, 1);
            }
        }
        
        /// <summary>
        /// Fills in the given email with an empty password and runs the normal LogIn path,
        /// including the staging redirect and connectivity check.
        /// </summary>
        public override void BackdoorLoginAsUser(string email)
        {
            LoginEntry.Text = email;
            PasswordEntry.Text = "";
            LogIn();
        }

        protected virtual string TestUserAccount()
        {
            return "member@demo.example";
        }

        /// <summary>
        /// Needs a non-blank username, because it is sent as the email for the reset request.
        /// Unlike LogIn, this does not lock the screen, and both outcomes only show an alert.
        /// </summary>
        protected async void ForgotPassword()
        {
            if (string.IsNullOrWhiteSpace(LoginEntry.Text))
            {
                await DisplayAlert(Localization.LoginPage.NoEmailForPasswordResetAlert);
                return;
            }

            var forgotPasswordRequest = new Api.Models.Sessions.ForgotPassword.Request
            {
                User = new Api.Models.Sessions.ForgotPassword.Request.UserHash
                {
                    Email = LoginEntry.Text,
                },
            };

            var sessionController = new SessionsController();
            var response = await sessionController.ForgotPasswordAsync(forgotPasswordRequest);

            if (response.StatusCode == App.Platform.Api.StatusCode.Success)
            {
                await DisplayAlert(Localization.LoginPage.SuccessfullPasswordResetAlert);
            }
            else
            {
                await DisplayAlert(Localization.LoginPage.FailedForPasswordResetAlert);
            }
        }

        protected virtual void OnEntryFocusChanged(object sender, FocusEventArgs args)
        {
        }

        public override void LockScreen()
        {
            LoginButtonLoadingStackLayout.IsLoading = true;
        }

        public override void UnlockScreen()
        {
            LoginButtonLoadingStackLayout.IsLoading = false;
        }
    }
}
