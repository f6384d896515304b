/*
 * Shows workout categories as a hand-placed grid of cells in an absolute layout inside a scroll
 * view. SetupControls creates that layout and scroll view, and SetupLayout stacks the scroll view
 * with the failure view, the optional toolbar and the optional footer, then overlays a centred
 * loading stack. SetupLayout adds ScrollView, so SetupControls must have run before it.
 * OnPageLoading clears the grid and shows the loading stack. OnPageLoaded fills the grid from the
 * filtered categories, reusing cells already present by index and hiding any left over.
 */
using Acr.UserDialogs;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
using Member.Base.Models;
using Member.Base.Services;
using Member.Base.Views;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Resolver = App.Platform.Ioc.Resolver;

namespace Member.Base.Pages.Workouts
{
    public class EscapeWorkoutCategoriesPage : WorkoutCategoriesPage
    {
        /// <summary>
        /// Static, so it is shared by every instance. With the default paddings of 15, the true
        /// branch gives cells whose height equals their width.
        /// </summary>
        public static bool UseSquareCells = false;

        public AbsoluteLayout CollectionView { get; set; }
        public ScrollView ScrollView { get; set; }
        public StackLayout LoadingStack { get; set; }
        public virtual double VerticalCellPadding { get; } = 15;
        public virtual double HorizontalCellPadding { get; } = 15;

        /// <summary>
        /// Sets how many columns the grid has: 3 on tablets and 2 everywhere else. Subclasses can
        /// override it.
        /// </summary>
        public virtual int CellsInRow
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    return 3;
                }
                return 2;
            }
        }

        /// <summary>
        /// Left empty, so no list footer is built here; a registered footer is appended in
        /// SetupLayout instead.
        /// </summary>
        protected override void SetupListFooter()
        {

        }

        protected override void SetupControls()
        {
            base.SetupControls();
            CollectionView = new AbsoluteLayout
            {
                ClassId = nameof(CollectionView),
            };
            ScrollView = new ScrollView
            {
                Content = CollectionView,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
        }

        /// <summary>
        /// Width divides the page width, less one leading padding, among the columns, then
        /// subtracts the trailing padding. For example, a 375-wide page with 2 columns gives
        /// (375-15)/2-15 = 165. The fixed height is 18% of the display width in pixels, capped at
        /// 135; a 1080-pixel display gives 194, so the height is 135.
        /// </summary>
        protected virtual Size CalculateCellSize(double cellPadding)
        {
            if (UseSquareCells)
            {
                return new Size
                {
                    Width = (Width - HorizontalCellPadding) / CellsInRow - HorizontalCellPadding,
                    Height = (Width - VerticalCellPadding) / CellsInRow - VerticalCellPadding,
                };
            }
            return new Size
            {
                Width = (Width - HorizontalCellPadding) / CellsInRow - HorizontalCellPadding,
                Height = Math.Min((int) (DeviceDisplay.MainDisplayInfo.Width * .18), 135),
            };
        }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();
            // Removing every cell means the next OnPageLoaded creates fresh cells with freshly
            // computed bounds.
            CollectionView.Children.Clear();
            ActivityIndicator.IsVisible = true;
            LoadingStack.IsVisible = true;
        }

        protected override void OnPageLoaded()
        {
            // Returning here leaves the loading stack showing and skips base.OnPageLoaded.
            if (WorkoutCategories == null)
            {
                return;
            }

            var cellsInRow = CellsInRow;
            var cellSize = CalculateCellSize(0);

            var currentInRow = 0;
            var curCellRow = 0;
            var i = 0;
            foreach (var workoutCategory in DoLocalFiltering().ToList())
            {
                // Starts a new row once the current one is full; with 2 columns, items 0 and 1 go
                // in row 0 and item 2 goes in row 1.
                if (currentInRow == cellsInRow)
                {
                    currentInRow = 0;
                    curCellRow++;
                }

                EscapeWorkoutCategoryCell newControl = null;
                // No cell exists yet at this index, so one is resolved from the container and
                // placed at x = H + (w+H)*column, y = V + (h+V)*row. For example, column 1 with
                // w=165 gives x = 15+180 = 195.
                if (CollectionView.Children.Count <= i)
                {
                    newControl = Resolver.Resolve<EscapeWorkoutCategoryCell>();
                    newControl.Command =
                        new Command(obj => { this.OnItemTapped(obj); });
                    CollectionView.Children.Add(newControl, new Rectangle(HorizontalCellPadding + (cellSize.Width + HorizontalCellPadding) * currentInRow,
                        VerticalCellPadding + (cellSize.Height + VerticalCellPadding) * curCellRow,
                        cellSize.Width,
                        cellSize.Height));
                }
                else
                {
                    // A reused cell keeps its original bounds and is made visible again, since an
                    // earlier load may have hidden it.
                    newControl = CollectionView.Children[i] as EscapeWorkoutCategoryCell;
                    newControl.IsVisible = true;
                }

                newControl.OnModelUpdated(workoutCategory);

                currentInRow++;
                i++;
            }
            // Hides cells beyond the current item count instead of removing them.
            for (; i < CollectionView.Children.Count; i++)
            {
                CollectionView.Children[i].IsVisible = false;
            }

            LoadingStack.IsVisible = false;
            ScrollView.IsVisible = true;

            // Called only after the grid is filled and the loading stack is hidden.
            base.OnPageLoaded();
        }
        protected override void SetupLayout()
        {
            ContentStackLayout = new StackLayout
            {
                Spacing = 0,
            };
            ContentStackLayout.Children.Add(ScrollView);
            ContentStackLayout.Children.Add(PageLoadFailedView);
            if (BottomToolbar != null)
            {
                ContentStackLayout.Children.Add(BottomToolbar);
            }
            if (Resolver.IsRegistered<IEscapeWorkoutCategoriesPageFooter>())
            {
                // The resolved footer is cast to View and appended below the toolbar.
                ContentStackLayout.Children.Add(Resolver.Resolve<IEscapeWorkoutCategoriesPageFooter>() as View);
            }

            LoadingStack = new StackLayout
            {
                Children = { ActivityIndicator, new Label {Text = Localization.Loading}},
            };

            // The content fills the whole page proportionally, and the loading stack is centred at
            // its natural size on top of it.
            var contentView = new AbsoluteLayout();
            contentView.Children.Add(this.ContentStackLayout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            contentView.Children.Add(this.LoadingStack, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                AbsoluteLayoutFlags.PositionProportional);
            this.Content = contentView;
        }
    }
}
