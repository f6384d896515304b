/*
 * Shows a full-screen background image with a button centred along the bottom edge, and acts as a
 * one-shot gate. Callers await WaitForResult, which completes with true either when the button is
 * pressed or, on appearing, when a remembered session is already stored. SetupControls builds the
 * image and button that SetupLayout then places in a RelativeLayout, so the controls must exist
 * before the layout runs. The completion source is never reset, so once it has fired every later
 * WaitForResult returns true straight away.
 */
using App.Platform.Ioc;
using Member.Base.Pages.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using System.Threading.Tasks;
using Member.Base.Models.Settings;

namespace Member.Base.Pages.Auth
{
    [Provides(typeof(GettingStartedPage))]
    public class GettingStartedPage : AsyncContentPage
    {
        public Image BackgroundImageControl { get; set; }

        public Button GettingStartedButton { get; set; }

        public Button JoinButton { get; set; }

        public Image PoweredByBrasaliaImage { get; set; }

        protected override void SetupControls()
        {
            NavigationPage.SetHasNavigationBar(this, false);;;
            BackgroundImageControl = new Image()
            {
                StyleClass = new[] { "ImageBackgroundImage" },
                ClassId = "BackgroundImage"
            };

            GettingStartedButton = new Button()
            {
                AutomationId = "StartedId",
                Text = Localization.GettingStartedPage.GettingStartedButtonText,
                StyleClass = new[] { "ButtonGettingStarted" },
                ClassId = "GettingStarted",
                StyleId = "GET STARTED",
                Command = new Command((obj) => { GettingStartedButtonClick(); }),
            };
        }

        protected override void SetupLayout()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            // The button is placed by its requested size: with a 400-wide parent and a
            // WidthRequest of 200, x is 0.5 * (400 - 200) = 100, centring it, and y puts its
            // bottom edge on the parent's bottom.
            Content = new RelativeLayout();

            (Content as RelativeLayout).Children.Add(BackgroundImageControl,
                //Position it relative to the parent's top left corner
                xConstraint: Constraint.RelativeToParent(parent => 0),

                yConstraint: Constraint.RelativeToParent(parent => -AndroidStatusBarHeight),

                //Use the parent's width as width
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),

                //add the status bar height to the parent's height to make up for the missing space at the bottom
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height + AndroidStatusBarHeight)
                );

            (Content as RelativeLayout).Children.Add(GettingStartedButton,
                xConstraint: Constraint.RelativeToParent(parent => 0.5 * (parent.Width - GettingStartedButton.WidthRequest)),

                yConstraint: Constraint.RelativeToParent(parent => parent.Height - GettingStartedButton.HeightRequest),

                widthConstraint: Constraint.RelativeToParent(parent => GettingStartedButton.WidthRequest),

                heightConstraint: Constraint.RelativeToParent(parent => GettingStartedButton.HeightRequest)
            );
        }

        public GettingStartedPage()
        {
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var rememberMe = await RememberMe.Instance();

            if (rememberMe != null)
            {
                // This check matters because SetResult throws when the task is already completed,
                // for example after the button was pressed or when the page appears a second time.
                if (!taskSource.Task.IsCompleted)
                {
                    taskSource.SetResult(true);
                }
            }
        }

        /// <summary>
        /// The button handler and OnAppearing share this source; whichever completes it first
        /// decides the result, and both only ever set true.
        /// </summary>
        protected System.Threading.Tasks.TaskCompletionSource<bool> taskSource = new System.Threading.Tasks.TaskCompletionSource<bool>();
        public void GettingStartedButtonClick()
        {
            if (taskSource.Task.IsCompleted)
            {
                return;
            }

            taskSource.SetResult(true);
        }
        public async Task<bool> WaitForResult()
        {
            return await taskSource.Task;
        }

        public virtual void LoadCustomSignupUrl()
        {

        }
    }
}
