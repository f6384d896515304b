namespace Member.Base.Pages.Workouts
{
	/// <summary>A view an app registers to be shown below the categories on the escape workout categories page.</summary>
	public interface IEscapeWorkoutCategoriesPageFooter
	{
	}
}
