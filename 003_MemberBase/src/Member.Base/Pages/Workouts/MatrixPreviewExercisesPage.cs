/*
 * Shows exercise previews in a list with uneven rows, where each row is a resolved cell with
 * height 80, and adds no list header.
 */
using App.Platform.Ioc;
using Member.Base.Cells;
using Xamarin.Forms;

namespace Member.Base.Pages.Workouts
{
	public class MatrixPreviewExercisesPage : PreviewExercisesPage
	{
		protected override void SetupControls()
		{
			base.SetupControls();
			ListView.HasUnevenRows = true;
			ListView.ItemTemplate = new TemplateSelector(new DataTemplate(() =>
			{
				MatrixPreviewExerciseCell cell = Resolver.Resolve<MatrixPreviewExerciseCell>();
				cell.Height = 80.0;
				return cell;
			}));
		}

		protected override void SetupListViewHeader()
		{
		}
	}
}
