/*
 * Supplies this club's version of the base login page through the Provides attribute and
 * customizes it only by overriding base hooks. It swaps in the club logo and hides the powered-by
 * logo. It adds a full-size blurred background above the plain background and fades it in at
 * start. It hides the logo while a text entry has focus. SetupLayout positions LogoImage, so it
 * relies on SetupControls having already assigned it.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using App.Platform.Ioc;

using Member.Base.Pages.Auth;

namespace Member.TORBETOR.Pages.Auth
{
    [Provides(typeof(Member.Base.Pages.Auth.LoginPage))]
    public class LoginPage : Member.Base.Pages.Auth.LoginPage
    {
        #region Protected methods
        protected override bool ShowPoweredByBrasaliaLogo() => false;

        protected override void SetupControls()
        {
            base.SetupControls();

            // Later layout and fade steps act on the club logo because of this reassignment.
            this.LogoImage = this.ClubLogoImage;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            if (Device.RuntimePlatform == "iOS")
            {
                this.PasswordEntry.TranslationY = -1;
            }
            else
            {
                this.LoginEntry.TranslationY = +2;
                this.PasswordEntry.TranslationY = -2;
            }

            (this.Content as RelativeLayout).Children.Add(this.BlurredBackgroundImageControl,
                p => 0, p => 0,
                p => p.Width, p => p.Height
            );

            (this.Content as RelativeLayout).LowerChild(this.BlurredBackgroundImageControl);
            (this.Content as RelativeLayout).LowerChild(this.BackgroundImageControl);

            // The logo has 30-unit side margins, a top at 15% of the page height and a height of
            // 0.192 of its width. For example, a 375-wide page gives a 315-wide logo about 60
            // tall.
            RelativeLayout.SetXConstraint(this.LogoImage, Constraint.RelativeToParent(p => 30));
            RelativeLayout.SetYConstraint(this.LogoImage, Constraint.RelativeToParent(p => p.Height * 0.15));
            RelativeLayout.SetWidthConstraint(this.LogoImage, Constraint.RelativeToParent(p => p.Width - 30 - 30));
            RelativeLayout.SetHeightConstraint(this.LogoImage, Constraint.RelativeToParent(p => (p.Width - 30 - 30) * 0.192));
        }

        protected override void ApplyStartAnimation()
        {
            // The callback receives t from 0 to 1, so opacity rises from transparent to opaque
            // over 1500 ms in 16 ms steps.
            this.BlurredBackgroundImageControl.Animate("StartAnimation", t => this.BlurredBackgroundImageControl.Opacity = t, 16, 1500, null, null, null);
        }

        protected override async void OnEntryFocusChanged(object sender, FocusEventArgs args)
        {
            base.OnEntryFocusChanged(sender, args);

            await Task.Delay(5);
            // The fade is started on the main thread because it changes a UI element after an
            // await.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // The logo fades out when an entry gains focus and back in when it loses
                    // focus; any exception from the fade is swallowed.
                    await this.LogoImage.FadeTo(args.IsFocused ? 0 : 1, 100);
                }
                catch (Exception)
                {

                }
            });
        }
        #endregion
    }
}
