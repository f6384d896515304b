namespace Member.Base.Pages.Announcement
{
	/// <summary>A view an app registers to be shown below the categories on the escape announcement categories page.</summary>
	public interface IEscapeAnnouncementCategoriesPageFooter
	{
	}

	/// <summary>A view an app registers to be shown below the announcements of a category on the escape announcement category page.</summary>
	public interface IEscapeAnnouncementCategoryPageFooter
	{
	}
}
