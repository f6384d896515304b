/*
 * Preview-exercises list whose cells are resolved from the container as EscapePreviewExerciseCell,
 * with uneven rows so each cell sets its own height.
 */
using App.Platform.Ioc;
using Member.Base.Cells;
using Xamarin.Forms;

namespace Member.Base.Pages.Workouts
{
    public class EscapePreviewExercisesPage : PreviewExercisesPage
    {
        protected override void SetupControls()
        {
            base.SetupControls();

            ListView.HasUnevenRows = true;
            ListView.ItemTemplate = new TemplateSelector(new DataTemplate(() =>
            {
                return Resolver.Resolve<EscapePreviewExerciseCell>();
            }));
        }
    }
}
