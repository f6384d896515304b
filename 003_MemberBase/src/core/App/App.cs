/*
 * Extension methods on a relative layout's child list that turn plain functions of the parent
 * layout into constraints when adding a view. One computes all four bounds from the parent; the
 * other centres a fixed-size view on a point computed from the parent.
 */
using System;

namespace Xamarin.Forms
{
    public static class RelativeLayoutExtensions
    {
        public static void Add(this RelativeLayout.IRelativeList<View> relativeLayoutChildren, View view, Func<RelativeLayout, double> x,
            Func<RelativeLayout, double> y, Func<RelativeLayout, double> width, Func<RelativeLayout, double> height)
        {
            relativeLayoutChildren.Add(view, 
                Constraint.RelativeToParent(x),
                Constraint.RelativeToParent(y),
                Constraint.RelativeToParent(width),
                Constraint.RelativeToParent(height)
            );
        }

        public static void AddCentered(this RelativeLayout.IRelativeList<View> relativeLayoutChildren, View view, Func<RelativeLayout, double> x,
    Func<RelativeLayout, double> y, double width, double height)
        {
            // Subtracting half the size makes the computed point the view's centre: with x(p) =
            // 200 and width = 100, the left edge is 150.
            relativeLayoutChildren.Add(view,
                Constraint.RelativeToParent((p => x(p) - (0.5 * width))),
                Constraint.RelativeToParent((p => y(p) - (0.5 * height))),
                Constraint.RelativeToParent((p => width)),
                Constraint.RelativeToParent((p => height))
            );
        }
    }
}
