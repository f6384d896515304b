/*
 * Builds a vertically centered failure message with a retry button underneath it, both texts taken
 * from the localized menu page strings.
 */
using App.Platform.Ioc;
using Xamarin.Forms;

namespace Member.Base.Views
{
    public class PageLoadFailedView : StackLayout 
    {
        public Label Label { get; set; }
        public Button Button { get; set; }
        public PageLoadFailedView() 
        {
            VerticalOptions = LayoutOptions.CenterAndExpand;

            var localization = Resolver.Resolve<Localization>();

            Label = new Label 
            { 
                Text = localization.MenuPage.FailedLoadData,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // No command is attached here, so whoever creates the view must wire the retry action
            // to this Button.
            Button = new Button 
            { 
                Text = localization.MenuPage.Retry 
            };
            Children.Add(Label);
            Children.Add(Button);
        }
    }
}
