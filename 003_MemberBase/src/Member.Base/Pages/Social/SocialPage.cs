/*
 * Base for the social pages: a single full-size web view in a zero-spacing stack, with the bottom
 * toolbar appended under it unless the progressive bottom bar is in use.
 */
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.Pages.Social
{
    public class SocialPage : AsyncContentPage
    {
        public WebView WebView { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            WebView = new WebView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var mainLayout = new StackLayout() { Spacing = 0 };
            mainLayout.Children.Add(WebView);
            this.Content = mainLayout;

            // Adds whatever BottomToolbar holds at this point; the subclasses here assign it in
            // their SetupControls.
            if (!UIConfig.IsProgressiveBottomBar)
            {
                (this.Content as StackLayout).Children.Add(BottomToolbar);
            }
        }
    }
}
