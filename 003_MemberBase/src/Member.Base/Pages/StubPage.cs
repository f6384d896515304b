/*
 * Placeholder page showing one styled background image in a grid; the grid is protected so derived
 * pages can add content over it.
 */
using Xamarin.Forms;
using App.Platform.Ioc;
using App.Platform.Forms.Helpers;

namespace Member.Base.Pages
{
    [Provides(typeof(StubPage))]
    public class StubPage : ContentPage
    {
        protected Grid _pageLayout;
        private Image _stubImage1;

        public StubPage()
        {
            StyleClass = new[] { "StubPageBackground" };

            _pageLayout = new Grid();

            _stubImage1 = new Image();
            _stubImage1.SetStyleClass("StubPageBackgroundImage");
            _pageLayout.Children.Add(_stubImage1);

            Content = _pageLayout;
        }
    }
}
