/*
 * Shop grid page contract. The selected item arrives as an untyped object.
 */
namespace Member.Base.Pages.Shop
{
	public interface IGridListPage
	{
		void OnItemSelected(object item);
	}
}
