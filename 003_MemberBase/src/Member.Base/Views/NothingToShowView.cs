/*
 * Shows the localized home page empty-state message as a single centered label, styled through the
 * NothingToShowViewLabel class and centered vertically in the available space.
 */
using App.Platform.Ioc;
using Xamarin.Forms;

namespace Member.Base.Views
{
    public class NothingToShowView : StackLayout 
    {
        public Label Label { get; set; }
        public NothingToShowView() 
        {
            VerticalOptions = LayoutOptions.CenterAndExpand;
            Label = new Label 
            {
                StyleClass = new[] { "NothingToShowViewLabel" },
                Text = Resolver.Resolve<Localization>().HomePage.NothingToShow,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            Children.Add(Label);
        }
    }
}
