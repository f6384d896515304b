/*
 * Stacks a short label inside an inner layout marked "Circle" above a description label. Both
 * labels are exposed so callers can change them, and the ClassId values tell the three parts
 * apart.
 */
using Xamarin.Forms;

namespace Member.Base.Views
{
    public class RobLabeledRoundButton : CommandStackLayout 
    {
        public Label ShortLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        public RobLabeledRoundButton(string shortText, string descriptionText) 
        {
            ShortLabel = new Label
            {
                ClassId = "Short",
                Text = shortText
            };
            DescriptionLabel = new Label
            {
                ClassId = "Description",
                Text = descriptionText
            };

            Children.Add(new StackLayout 
            {
                ClassId = "Circle",
                Children = 
                {
                    ShortLabel
                }
            });
            Children.Add(DescriptionLabel);
        }
    }
}
