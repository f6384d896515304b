/*
 * Lays out content providers as a two-column grid of cells in a scrollable AbsoluteLayout instead
 * of a list. The scroll view is hidden while the page loads and shown again in OnPageLoaded. That
 * method walks ListView.ItemsSource, creates cells only when the layout has fewer children than
 * items, reuses the existing ones and hides any left over. Cell size comes from CalculateCellSize,
 * which subclasses can override.
 */
using App.Platform.Ioc;
using Member.Base.Views;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Pages.Club
{
    public class EscapeContentProvidersPage : ContentProvidersPage
    {
        /// <summary>
        /// This is static, so the choice applies to every instance of this page; when it is true,
        /// cells are as tall as they are wide.
        /// </summary>
        public static bool UseSquareCells = false;

        public AbsoluteLayout CollectionView { get; set; }
        public ScrollView ScrollView { get; set; }

        protected override void SetupListFooter()
        {
            //Do nothing. Override so that we don't see the footer
        }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();
            ScrollView.IsVisible = false;
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            CollectionView = new AbsoluteLayout() { ClassId = "CollectionView" };

            ScrollView = new ScrollView()
            {
                Content = CollectionView,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// Returns the defaulty container width and height, including padding
        /// </summary>
        protected virtual Size CalculateCellSize(double cellPadding)
        {
            if (!UseSquareCells)
            {
                // The two columns share the width, with one padding on the left, one between and
                // one on the right: Width 360 and padding 15 give (360 - 15) / 2 - 15 = 157.5.
                var cellWidth = (Width - cellPadding) / 2f - cellPadding;
                // The height is 18 percent of the display width, truncated and capped at 135; a
                // display width of 1080 gives 194, so 135 is used.
                var cellHeight = Math.Min((int)(DeviceDisplay.MainDisplayInfo.Width * 0.18), 135);
                return new Size() { Width = cellWidth, Height = cellHeight };
            }
            else 
            {
                var cellWidth = (Width - cellPadding) / 2f - cellPadding;
                var cellHeight = (Width - cellPadding) / 2f - cellPadding;
                return new Size() { Width = cellWidth, Height = cellHeight };
            }  
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            ScrollView.IsVisible = true;

            int columns = 2;
            double cellPadding = 15f;

            Size requestContainerSize = CalculateCellSize(cellPadding);

            int row = 0;
            int column = 0;
            int viewChildren = 0;

            foreach (var item in ListView.ItemsSource)
            {
                // Wrapping happens before the item is placed, so with two columns the third item
                // lands at column 0 of row 1.
                if (column == columns)
                {
                    column = 0;
                    row++;
                }

                EscapeContentProviderCell cell = null;

                // Positions are computed only for newly added cells: x is padding + (width +
                // padding) * column and y is found the same way per row, so with height 135 the
                // third item's top is 15 + 150 = 165. Reused cells keep the bounds they were given
                // when first added.
                if (CollectionView.Children.Count <= viewChildren)
                {
                    cell = Resolver.Resolve<EscapeContentProviderCell>();
                    cell.Command = new Command((obj) => OnItemTapped(obj));

                    //https://developer.xamarin.com/api/member/Xamarin.Forms.AbsoluteLayout.SetLayoutBounds/p/Xamarin.Forms.BindableObject/Xamarin.Forms.Rectangle/
                    CollectionView.Children.Add(cell, new Rectangle(cellPadding + (requestContainerSize.Width + cellPadding) * column, 
                                                                      cellPadding + (requestContainerSize.Height + cellPadding) * row, 
                                                                      requestContainerSize.Width, 
                                                                      requestContainerSize.Height));
                }
                else
                {
                    // The cast assumes every child of the layout is a cell that this loop added.
                    cell = CollectionView.Children[viewChildren] as EscapeContentProviderCell;
                    cell.IsVisible = true;
                }

                cell.OnModelUpdated(item);


                column++;
                viewChildren++;
            }

            // Hides cells left from an earlier, longer item list, so a shorter list doesn't show
            // stale entries.
            for (; viewChildren < CollectionView.Children.Count; viewChildren++)
            {
                CollectionView.Children[viewChildren].IsVisible = false;
            }
        }

        protected override void SetupLayout()
        {
            ContentStackLayout = new StackLayout()
            {
                Spacing = 0d
            };

            ContentStackLayout.Children.Add(ScrollView);
            ContentStackLayout.Children.Add(ActivityIndicator);
            ContentStackLayout.Children.Add(PageLoadFailedView);

            if (BottomToolbar != null)
            {
                ContentStackLayout.Children.Add(BottomToolbar);
            }

            // The footer is optional and is only added when a view implementing the footer
            // interface is registered with the resolver.
            if (Resolver.IsRegistered<IEscapeContentProvidersPageFooter>())
            {
                var footer = Resolver.Resolve<IEscapeContentProvidersPageFooter>() as View;
                ContentStackLayout.Children.Add(footer);
            }

            Content = ContentStackLayout;
        }
    }
}
