/*
 * An announcement row that replaces the inherited layout with a full-size thumbnail, plus a
 * 43-high strip holding NameLabel along the bottom edge. OnModelUpdated loads the thumbnail from
 * the model's ThumbnailUrl before passing the model on to the base class.
 */
using FFImageLoading.Forms;
using Member.Base.Api.Models.Serialize.Announcement;
using Xamarin.Forms;

namespace Member.Base.Cells
{
    public class EscapeAnnouncementCell : AnnouncementCell
    {
        public CachedImage Image { get; set; }

        protected override void SetupUI()
        {
            // Configure
            NameLabel = new Label
            {
                StyleClass = new[] { "AnnouncementCellRelativeLayoutStackLayoutLabel" }
            };
            // AspectFit keeps the whole thumbnail visible inside the cell's bounds.
            Image = new CachedImage
            {
                Aspect = Aspect.AspectFit,
            };

            // Create
            var layout = new RelativeLayout();

            layout.Children.Add(Image,

                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.Constant(0),
                widthConstraint: Constraint.RelativeToParent(p => p.Width),
                heightConstraint: Constraint.RelativeToParent(p => p.Height));

            var stackLayout = new StackLayout
            {
                StyleClass = new[] { "AnnouncementCellRelativeLayoutStackLayout" },
                HeightRequest = 43,
                Children = { NameLabel }
            };

            // The strip's top sits at the parent height minus 43. For example, a 200-high parent
            // puts it at y 157, with height 43 and full width.
            layout.Children.Add(stackLayout,

                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.RelativeToParent(p => p.Height - stackLayout.HeightRequest),
                widthConstraint: Constraint.RelativeToParent(p => p.Width),
                heightConstraint: Constraint.RelativeToParent(p => stackLayout.HeightRequest));

            // Swap
            View = layout;
        }

        protected override void OnModelUpdated(object model)
        {
            var announcement = model as Index;
            // A null or empty URL clears the image instead of building a Uri.
            if (string.IsNullOrEmpty(announcement.ThumbnailUrl))
            {
                Image.Source = "";
            }
            else
            {
                // ThumbnailUrl must be an absolute URI here, because the Uri constructor throws
                // otherwise.
                Image.Source = ImageSource.FromUri(new System.Uri(announcement.ThumbnailUrl));
            }

            base.OnModelUpdated(model);
        }
    }
}
