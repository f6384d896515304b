/*
 * Card-view page indicators that paint the current position's dot silver and every other dot
 * black, whatever the index.
 */
using Xamarin.Forms;

namespace Member.Base.Pages.Shop
{
	public class CustomIndicatorsControl : PanCardView.Controls.IndicatorsControl
	{
		protected override void ApplySelectedStyle(View view, int index)
		{
			view.BackgroundColor = Color.Silver;
		}

		protected override void ApplyUnselectedStyle(View view, int index)
		{
			view.BackgroundColor = Color.Black;
		}
	}
}
