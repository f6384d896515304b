/*
 * Shows the accounts from a login response as tappable rows and turns one tap into a single
 * account-switch result. SetLogin rebuilds the rows from login.Users, each with a round image, the
 * name and the club name. Tapping a row calls SwitchAccountAsync for that user and completes
 * taskSource with the reply. Callers await WaitForResult, which finishes once one switch has
 * returned; taskSource is created in the constructor, and after it completes, further taps are
 * ignored.
 */
using System.Threading.Tasks;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Sessions.SwitchAccount;
using Member.Base.Extensions;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using App.Platform.Ioc;

namespace Member.Base.Pages.Auth
{
    [Provides(typeof(MultipleUserLoginPage))]
    public class MultipleUserLoginPage : AsyncContentPage
    {
        /// <summary>
        /// Completed at most once by a row tap; WaitForResult and the tap handlers share it.
        /// </summary>
        protected TaskCompletionSource<Response> taskSource;

        public async Task<Response> WaitForResult()
        {
            return await taskSource.Task;
        }

        protected Image BlurredBackgroundImage { get; set; }

        /// <summary>
        /// The field initializer runs before the constructor, so SetLogin can fill this layout
        /// whenever it is called; SetupLayout places it inside a ScrollView so long account lists
        /// can scroll.
        /// </summary>
        protected StackLayout accountsLayout = new StackLayout
        {
            StyleClass = new[] { "StackLayoutAccountsLayout" },
            VerticalOptions = LayoutOptions.CenterAndExpand,
            StyleId = "AccountsLayout",
        };

        protected override void SetupLayout()
        {
            base.SetupLayout();

            BlurredBackgroundImage = new Image
            {
                StyleClass = new[] { "BlurredBackgroundImage" },
                ClassId = "BlurredBackgroundImage",
            };

            // The blurred image and the scroll view both fill the page, with the list drawn over
            // the background.
            var relativeContent = new RelativeLayout();
            relativeContent.Children.Add(
                BlurredBackgroundImage,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            var scrollView = new ScrollView
            {
                Content = accountsLayout,
            };

            relativeContent.Children.Add(
                scrollView,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            Content = relativeContent;
        }

        public virtual void SetLogin(Response login)
        {
            // Clearing first means a repeated call replaces the rows instead of appending to them.
            // login.Users must not be null, or the foreach throws.
            accountsLayout.Children.Clear();

            foreach (var user in login.Users)
            {
                // The foreach variable is scoped to each iteration, so each row's tap command
                // captures its own user.
                var layout = new StackLayout
                {
                    StyleClass = new[] { "StackLayoutAccountsLayoutStackLayout" },
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new CachedImage
                        {
                            StyleClass = new [] { "StackLayoutAccountsLayoutStackLayoutCachedImage" },
                            Transformations =
                            {
                                new CircleTransformation()
                            },
                            Source = user.ImageUrl,
                        },
                        new StackLayout
                        {
                            Spacing = 0,
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                new Label
                                {
                                    Text = user.Name,
                                    VerticalOptions = LayoutOptions.CenterAndExpand
                                },
                                new Label
                                {
                                    Text = user.ClubName,
                                    VerticalOptions = LayoutOptions.CenterAndExpand
                                },
                            }
                        }
                    }
                };

                layout.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(async (param) =>
                    {
                        // The first check skips the network call once a result exists. The check
                        // after the await covers two taps that both passed the first check:
                        // SetResult throws if the task is already completed.
                        if (taskSource.Task.IsCompleted)
                            return;

                        var response = await new SessionsController().SwitchAccountAsync(new Request
                        {
                            UserId = user.Id,
                        });

                        if (taskSource.Task.IsCompleted)
                            return;

                        taskSource.SetResult(response);
                    })
                });

                accountsLayout.Children.Add(layout);
            }
        }

        public MultipleUserLoginPage()
        {
            taskSource = new TaskCompletionSource<Response>();
        }
    }
}
