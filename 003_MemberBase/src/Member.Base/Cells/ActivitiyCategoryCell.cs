/*
 * Shows an activity category's name, upper-cased when configured, beside an arrow image in a
 * styled list cell.
 */
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.ActivityCategory;
using Xamarin.Forms;

namespace Member.Base.Cells
{
    [Provides(typeof(ActivityCategoryCell))]
    public class ActivityCategoryCell : App.Platform.Forms.ViewCell
    {
        protected override void SetupUI()
        {
            NameLabel = new Label
            {
                StyleClass = new[] { "ActivityCategoryCellStackLayoutLabel" }
            };

            View = new StackLayout()
            {
                StyleClass = new[] { "ActivityCategoryCellStackLayout" }
            }
            .WithChildren(NameLabel, GetArrowImage());
        }

        protected override void OnModelUpdated(object model)
        {
            // The model must be an activity category index, because a model of any other type
            // becomes null and reading its Name then throws.
            var activityCategory = model as Index;
            this.NameLabel.Text = UIConfig.ToUpperIfConfigured(activityCategory.Name);
        }

    }
}
