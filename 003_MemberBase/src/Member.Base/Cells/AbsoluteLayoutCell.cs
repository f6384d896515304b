/*
 * Lets a list cell build its children lazily inside an absolute layout. When the layout gets a
 * usable size while it is still empty, it calls the owning cell's AddChildrenAndLayout with that
 * width and height, so subclasses can place children using real dimensions.
 */
using App.Platform.Forms;
using Xamarin.Forms;

namespace Member.Base.Cells
{
    public class AbsoluteLayoutCell : App.Platform.Forms.ViewCell
    {
        protected override void SetupUI()
        {
            View = new CustomAbsoluteLayout(this);
        }

        protected virtual void AddChildrenAndLayout(double width, double height)
        {
        }

        protected class CustomAbsoluteLayout : AbsoluteLayout
        {
            protected AbsoluteLayoutCell cell;

            public CustomAbsoluteLayout(AbsoluteLayoutCell cell)
            {
                this.cell = cell;
            }

            protected override void OnSizeAllocated(double width, double height)
            {
                // Negative sizes are ignored, so children are built only from a real allocation.
                if (width < 0 || height < 0)
                {
                    return;
                }

                if (Children.Count == 0)
                {
                    cell.AddChildrenAndLayout(width, height);
                }

                base.OnSizeAllocated(width, height);
            }

            /// <summary>
            /// Returning false stops each added child from invalidating the layout while
            /// AddChildrenAndLayout fills it.
            /// </summary>
            protected override bool ShouldInvalidateOnChildAdded(View child)
            {
                return false;
            }
        }
    }
}
