/*
 * Lays out toolbar items in a stack that can push its children sideways, and exposes the stack's
 * own measurement publicly. When the shared switch is on, each child is offset 16 units, to the
 * left for right-to-left flow and to the right otherwise.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.Pages
{
    public class ToolbarLayout : StackLayout
    {
        /// <summary>
        /// Static, so one setting covers every toolbar layout; only this class can read it.
        /// </summary>
        public static bool ShouldFixToolbarTranslation { private get; set; }

        public SizeRequest ComputeSizeRequest(double widthConstraint, double heightConstraint)
        {
            return base.Measure(widthConstraint, heightConstraint);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (ShouldFixToolbarTranslation)
            {
                // Runs over all children on every add, so earlier children get the offset again;
                // it is assigned, not added, so it does not build up.
                foreach (View child2 in this.Children)
                {
                    if (Application.Instance.GetResource<FlowDirection>("FlowDirection") == FlowDirection.RightToLeft)
                    {
                        child2.TranslationX = -16;
                    }
                    else
                    {
                        child2.TranslationX = 16;
                    }
                }
            }
        }
    }
}
