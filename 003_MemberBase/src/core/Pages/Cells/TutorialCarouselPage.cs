/*
 * A tutorial slide view with a title label above a text label. Each label is bound to the Title or
 * Text property of its BindingContext and wrapped in a StackLayout with a matching ClassId for
 * styling.
 */
using Xamarin.Forms;
using App.Platform.Ioc;

namespace Member.Base.Cells
{
    [Provides(typeof (TutorialCarouselPage))]
    public class TutorialCarouselPage : ContentView
    {
        public Label TitleLabel { get; set; }
        public Label TextLabel { get; set; }

        public TutorialCarouselPage()
        {
            TitleLabel = new Label { ClassId = "Title" };
            TextLabel = new Label { ClassId = "Text" };

            TitleLabel.SetBinding(Label.TextProperty, "Title");
            TextLabel.SetBinding(Label.TextProperty, "Text");     

            Content = new StackLayout {
                Children = {
                    new StackLayout{ ClassId = "Title", Children = { TitleLabel }},
                    new StackLayout{ ClassId = "Text", Children = { TextLabel } },
                }
            };
        }
    }
}
