/*
 * A cell holding a single public Image inside a StackLayout, which SetupUI builds and sets as
 * View.
 */
using App.Platform.Forms;
using App.Platform.Ioc;
using Xamarin.Forms;
using ViewCell = App.Platform.Forms.ViewCell;

namespace Member.Base.Cells
{
    [Provides(typeof(EmptyCell))]
    public class EmptyCell : ViewCell
    {
        public Image Image { get; set; } = new Image();

        protected override void SetupUI()
        {
            View = new StackLayout
            {
                Children =
                {
                    Image,
                }
            };
        }
    }
}
