/*
 * Shows a single button that starts an OAuth sign-in by opening the OAuthURL from the resolved
 * Configuration. SetupControls creates the button inside a LoadingStackLayout, and SetupLayout
 * stacks it over a page-filling image in a RelativeLayout. LockScreen and UnlockScreen toggle that
 * layout's loading state.
 */
using System;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using Provides = App.Platform.Ioc.ProvidesAttribute;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using Member.Base.Api;

namespace Member.Base.Pages.Auth
{
    [ProvidesAttribute(typeof(OAuthLoginPage))]
    public class OAuthLoginPage : BaseLoginPage
    {
        public Button LoginButton { get; set; }
        public LoadingStackLayout LoginButtonLoadingStackLayout { get; set; }

        public OAuthLoginPage()
        {
        }

        protected override void SetupControls()
        {
            // The button text comes from the getting-started page's localization, not the login
            // page's.
            LoginButton = new Button
            {
                Text = Localization.GettingStartedPage.GettingStartedButtonText,
                Command = new Command(LogIn),
            };

            LoginButtonLoadingStackLayout = new LoadingStackLayout();
            LoginButtonLoadingStackLayout.Children.Add(LoginButton);
        }

        protected override void SetupLayout()
        {
            var relative = new RelativeLayout();
            var buttonStack = new StackLayout
            {
                Children =
                {
                    LoginButtonLoadingStackLayout,
                }
            };

            // This image has no source set here; it fills the page behind the button stack, which
            // also spans the full page.
            var image = new Image();

            relative.Children.Add(image,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            relative.Children.Add(buttonStack,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            Content = relative;
        }

        protected void LogIn()
        {
            // The URI is built from the configuration each time the button is tapped, so a changed
            // OAuthURL takes effect on the next tap.
            TalrilinObsolete.OpenUri(new Uri(Resolver.Resolve<Configuration>().OAuthURL));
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
