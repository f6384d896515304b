using App.Platform.Ioc;

namespace Member.Base.Cells
{
	/// <summary>An exercise of a workout's preview in the Matrix look: name beside its picture, in a row of fixed height.</summary>
	[Provides(typeof(MatrixPreviewExerciseCell))]
	public class MatrixPreviewExerciseCell : PreviewExercisesCell
	{
		protected override void SetupUI()
		{
			base.SetupUI();

			OuterLayout.StyleClass = new[] { "MatrixPreviewExerciseCellStackLayout" };
			OuterLayout.ClassId = "MatrixPreviewExerciseCell";
			InnerLayout.StyleClass = new[] { "MatrixPreviewExerciseCellStackLayoutStackLayout" };
			Image.StyleClass = new[] { "MatrixPreviewExerciseCellStackLayoutStackLayoutImage" };
		}
	}

	/// <summary>An exercise of a workout's preview in the Escape look.</summary>
	[Provides(typeof(EscapePreviewExerciseCell))]
	public class EscapePreviewExerciseCell : PreviewExercisesCell
	{
		protected override void SetupUI()
		{
			base.SetupUI();

			OuterLayout.StyleClass = new[] { "EscapePreviewExerciseCellStackLayout" };
			OuterLayout.ClassId = "EscapePreviewExerciseCell";
			InnerLayout.StyleClass = new[] { "EscapePreviewExerciseCellStackLayoutStackLayout" };
			NameLabel.StyleClass = new[] { "EscapePreviewExerciseCellStackLayoutStackLayoutLabelNameLabel" };
			Image.StyleClass = new[] { "EscapePreviewExerciseCellStackLayoutStackLayoutImage" };
		}
	}
}
