using App.Platform.Api;
using App.Platform.Forms;
using App.Platform.Ioc;
using Member.Base.Api;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Sessions;
using Member.Base.Models.Settings;
using Member.Base.Views;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Pages.Auth
{
    /// <summary>
    /// Represents the base Login page
    /// </summary>
    public partial class BaseLoginPage : AsyncContentPage, ILoginPage
    {
        public static bool ShouldCheckInternetAvailability { get; set; } = true;
        
        public virtual bool ShouldTryAutoLogin
        {
            get
            {
                return true;
            }
        }

        public virtual async void OnLoginFailed()
        {
            await DisplayAlert(Localization.LoginPage.InvalidLoginAlert);
        }

        /// <summary>
        /// Called when login succeeded in both this page and the AutoLogin method in LocationForceLoginPage
        /// </summary>
        public virtual async Task OnLoginSucceeded(Api.Models.Sessions.SwitchAccount.Response response)
        {
            //Scenario: When response has more than user(more than one child/associated account), show the Multilogin Page here
            //After user selects a user in the multi login page, we now re-enter the OnLoginSucceeded method with response anew with one item only
            //to proceed with the original regular login flow

            Application application = Resolver.Resolve<App.Platform.Forms.Application>() as Member.Base.Application;

            // A null Users list compares false here, so it takes the single-user path. The picker
            // appears only for more than one user and only when the application allows it.
            if (response.Users?.Count > 1 && 
                application.ShouldShowMultiloginPage())
            {
                var multipleUserLoginPage = Resolver.Resolve<MultipleUserLoginPage>();

                multipleUserLoginPage.SetLogin(response);

                application.SetMainPage(multipleUserLoginPage);

                // The chosen single-user response replaces the original, so the status check and
                // settings sync below apply to the selected account.
                response = await multipleUserLoginPage.WaitForResult();
            }

            if (response.StatusCode == StatusCode.OK)
            {
                var success = await application.SyncAppSettings(response, true);

                if (success)
                {
                    await application.ShowHomePage();

                    // If no settings instance exists, the shown flag is not stored and the home
                    // page is still shown.
                    var autoLoginSettings = AutoLoginSettings.Instance();

                    if (autoLoginSettings != null)
                    {
                        if (!autoLoginSettings.CommitmentsAndTutorialsShown)
                        {
                            autoLoginSettings.CommitmentsAndTutorialsShown = true;

                            AutoLoginSettings.Store(autoLoginSettings);
                        }
                    }

                    return;
                }
            }

            // A non-OK status or a failed settings sync both end here in a logout. Only full
            // success returns early.
            application.LogOut();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The version check is awaited first, so it finishes before any auto-login request
            // starts.
            await CheckForNewVersion();

            if (ShouldTryAutoLogin)
            {
                await TryAutoLoginAsync();
            }
        }

        protected virtual async Task TryAutoLoginAsync()
        {
            var rememberMe = await RememberMe.Instance();

            if (rememberMe == null)
            {
                return;
            }

            // The screen stays locked through the request. It is unlocked here only on the failure
            // path without offline mode, because the other paths hand off to OnLoginSucceeded.
            LockScreen(); /// We can only try Auto login when user opens app, stays on request loading screen until request completes

            var response = await (new SessionsController()).AuthAsync(new Api.Models.Sessions.Auth.Request() {  BrasaliaToken = rememberMe.BrasaliaToken });

            if (response.StatusCode == StatusCode.OK)
            {
                await OnLoginSucceeded(response);

                return;
            }

            var configuration = Resolver.Resolve<Configuration>();

            if (configuration.AllowOfflineMode)
            {
                // The offline response carries only the remembered token and an empty user, with
                // no server data.
                response = new Member.Base.Api.Models.Sessions.SwitchAccount.Response
                {
                    Identity = new Api.Models.Serialize.Identity.Auth
                    {
                        BrasaliaToken = rememberMe.BrasaliaToken,
                    },
                    User = new Api.Models.Serialize.User.Auth()
                };

                await OnLoginSucceeded(response);
            }
            else
            {
                UnlockScreen();
            }
        }

        /// <summary>
        /// Signs in as the given user when this device remembers their session; pages with a login entry sign in with the address itself
        /// </summary>
        public virtual async void BackdoorLoginAsUser(string email)
        {
            var rememberMe = await RememberMe.Instance();

            // The address must match the remembered login, ignoring case. No remembered session,
            // or a different address, reports a failed login.
            if (rememberMe != null && string.Equals(rememberMe.Login, email, StringComparison.OrdinalIgnoreCase))
            {
                await TryAutoLoginAsync();

                return;
            }

            OnLoginFailed();
        }

        public async Task CheckForNewVersion()
        {
            await (Resolver.Resolve<App.Platform.Forms.Application>() as Member.Base.Application).CheckForNewVersion();
        }
    }
}
