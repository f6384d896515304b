/*
 * Pushes the current Intent back through SetIntent after every base UpdateView call.
 */
using App.Platform.Forms.Pages;

namespace Member.Base.Pages
{
	public class AsyncBaseListViewPage<CellType> : AsyncBaseListViewPageWithIntent<EmptyIntent, CellType> where CellType : class
	{
		public override void UpdateView()
		{
			base.UpdateView();
			SetIntent(Intent);
		}
	}
}
