/*
 * Shows announcement categories as a grid of cells, placed by hand in an AbsoluteLayout inside a
 * ScrollView. SetupControls creates the grid and its scroller. SetupLayout stacks them with the
 * failure view, an optional toolbar and an optional footer, then lays centered loading and
 * empty-state stacks over them. OnPageLoading empties the grid and shows the loading stack.
 * OnPageLoaded places one cell per filtered category in rows of CellsInRow, reusing existing cells
 * by index and hiding any extras. While the page is visible it listens for orientation changes and
 * rebuilds the grid.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Member.Base.Api.Models.Serialize.AnnouncementCategory;
using App.Platform.Ioc;
using App.Platform.Forms;
using App.Platform.Api;
using Member.Base.Services;
using Member.Base.Views;
using System.Threading.Tasks;

namespace Member.Base.Pages.Announcement
{
    public class EscapeAnnouncementCategoriesPage : AnnouncementCategoriesPage
    {
        /// <summary>
        /// Static, so it applies to every instance. When false, cell height comes from the display
        /// width and is capped per idiom instead of matching the width.
        /// </summary>
        public static bool UseSquareCells = true;

        public AbsoluteLayout CollectionView { get; set; }

        public ScrollView ScrollView { get; set; }

        public StackLayout LoadingStack { get; set; }

        public StackLayout NoItemsStack { get; set; }

        /// <summary>
        /// Number of columns: 3 on tablets, 2 on every other idiom.
        /// </summary>
        public int CellsInRow {
            get {
                if (Device.Idiom == TargetIdiom.Tablet) {
                    return 3;
                }

                return 2;
            }
        }

        /// <summary>
        /// Fraction of the display width used as cell height when UseSquareCells is false.
        /// </summary>
        public double CellHeightRatio {
            get
            {
                if (Device.Idiom == TargetIdiom.Tablet) {
                    return 0.31;
                }

                return 0.18;
            }
        }

        /// <summary>
        /// Overridden to add no list footer.
        /// </summary>
        protected override void SetupListFooter()
        {
            return;
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            CollectionView = new AbsoluteLayout {
                ClassId = "CollectionView"
            };

            ScrollView = new ScrollView {
                Content = CollectionView,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// Does nothing unless the grid is visible. After a 250 ms wait it empties the grid, so
        /// OnPageLoaded creates every cell again with sizes and positions computed from the current
        /// Width.
        /// </summary>
        private async void OnApplicationOrientationChanged()
        {
            if (ScrollView.IsVisible) {
                await Task.Delay(250);
                CollectionView.Children.Clear();
                OnPageLoaded();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var application = Resolver.Resolve<App.Platform.Forms.Application>();
            // Removing before adding keeps a single subscription when the page appears more than
            // once.
            application.OrientationChanged -= OnApplicationOrientationChanged;
            application.OrientationChanged += OnApplicationOrientationChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var application = Resolver.Resolve<App.Platform.Forms.Application>();
            // Unsubscribed here, so a page that is not showing does not rebuild its grid on
            // rotation.
            application.OrientationChanged -= OnApplicationOrientationChanged;
        }

        /// <summary>
        /// Example: Width 375, padding 15, 2 per row gives (375 - 15) / 2 - 15 = 165. With square
        /// cells the height is also 165. Otherwise MainDisplayInfo.Width (in pixels) 1080 × 0.18 =
        /// 194, which is capped at 135 on a phone.
        /// </summary>
        protected virtual Size CalculateCellSize(double cellPadding)
        {
            if (!UseSquareCells) {
                return new Size {
                    Width = (Width - cellPadding) / CellsInRow - cellPadding,
                    Height = Math.Min((int)(Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width * CellHeightRatio), Device.Idiom == TargetIdiom.Tablet ? 200 : 135)
                };
            }

            return new Size {
                Width = (Width - cellPadding) / CellsInRow - cellPadding,
                Height = (Width - cellPadding) / CellsInRow - cellPadding
            };
        }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();

            // Clearing here makes the next OnPageLoaded create fresh cells rather than reuse old
            // ones.
            CollectionView.Children.Clear();
            ActivityIndicator.IsVisible = true;
            LoadingStack.IsVisible = true;
            NoItemsStack.IsVisible = false;
        }

        protected override void OnPageLoaded()
        {
            try {
                var cellsInRow = CellsInRow;
                var cellPadding = 15d;
                var cellSize = CalculateCellSize(cellPadding);

                // Prepare list indexes
                var row = 0;
                var column = 0;
                var idx = 0;

                // Cells fill rows left to right. With 2 per row, items 0 to 4 land at (row,
                // column) (0,0), (0,1), (1,0), (1,1) and (2,0). With 165-wide cells, column 1
                // starts at x = 15 + 180 = 195.
                foreach (var announcementCategory in DoLocalFiltering()) {
                    if (column == cellsInRow) {
                        column = 0;
                        row++;
                    }

                    EscapeAnnouncementCategoryCell escapeAnnouncementCategoryCell = null;
                    // A cell is created, and its rectangle set, only when no cell exists at this
                    // index. A reused cell keeps the position and size it was first given.
                    if (CollectionView.Children.Count <= idx) {
                        escapeAnnouncementCategoryCell = Resolver.Resolve<EscapeAnnouncementCategoryCell>();
                        CollectionView.Children.Add(escapeAnnouncementCategoryCell, new Rectangle(cellPadding + (cellSize.Width + cellPadding) * column, cellPadding + (cellSize.Height + cellPadding) * row, cellSize.Width, cellSize.Height));
                    }
                    else {
                        escapeAnnouncementCategoryCell = CollectionView.Children[idx] as EscapeAnnouncementCategoryCell;
                        escapeAnnouncementCategoryCell.IsVisible = true;
                    }

                    escapeAnnouncementCategoryCell.OnModelUpdated(announcementCategory);

                    column++;
                    idx++;
                }

                // Cells left over from a longer earlier list are hidden, not removed, so a later
                // load can reuse them.
                while (idx < CollectionView.Children.Count) {
                    CollectionView.Children[idx].IsVisible = false;
                    idx++;
                }

                LoadingStack.IsVisible = false;
                ScrollView.IsVisible = true;
                // Hidden cells still count as children, so the empty-state message appears only
                // when the grid holds no cells at all.
                NoItemsStack.IsVisible = !CollectionView.Children.Any();

                base.OnPageLoaded();
            } catch (Exception e) {
                Resolver.Resolve<App.Platform.Providers.ILoggingServiceProvider>().Error(e.Message, e);
            }
        }

        protected override void SetupLayout()
        {
            // Uses ScrollView, so SetupControls must have run before this method.
            ContentStackLayout = new StackLayout {
                Spacing = 0
            };

            ContentStackLayout.Children.Add(ScrollView);
            ContentStackLayout.Children.Add(PageLoadFailedView);
            if (BottomToolbar != null) {
                ContentStackLayout.Children.Add(BottomToolbar);
            }

            // The footer is added only when an IEscapeAnnouncementCategoriesPageFooter is
            // registered. The resolved object is cast to View with as.
            if (Resolver.IsRegistered<IEscapeAnnouncementCategoriesPageFooter>()) {
                ContentStackLayout.Children.Add(Resolver.Resolve<IEscapeAnnouncementCategoriesPageFooter>() as View);
            }

            // ActivityIndicator is placed inside the loading stack, which is shown and hidden as a
            // whole.
            LoadingStack = new StackLayout {
                Children = {
                    ActivityIndicator,
                    new Label {
                        Text = Localization.Loading
                    }
                }
            };

            NoItemsStack = new StackLayout {
                Children = {
                    new Label {
                        StyleClass = new string [] {
                            "NoItemsLayoutCenterItem"
                        },
                        ClassId = "CenterItem",
                        Text = (Device.Idiom == TargetIdiom.Phone ? Localization.NoAnnouncementCategories : Localization.NoAnnouncementCategoriesTablet)
                    },
                    new Image {
                        StyleClass = new string [] {
                            "NoItemsLayoutImage"
                        },
                        ClassId = "CenterItem"
                    }
                },
                StyleClass = new string [] {
                    "NoItemsLayout"
                },
                ClassId = "NoItemsLayout",
                IsVisible = false
            };

            var layout = new AbsoluteLayout();
            // The content fills the whole page (0, 0, 1, 1 with all flags proportional). The
            // loading and empty stacks sit at its center with automatic size (-1), drawn above it
            // because they are added later.
            layout.Children.Add(ContentStackLayout, new Rectangle(0.0, 0.0, 1.0, 1.0), AbsoluteLayoutFlags.All);
            layout.Children.Add(LoadingStack, new Rectangle(0.5, 0.5, -1, -1), AbsoluteLayoutFlags.PositionProportional);
            layout.Children.Add(NoItemsStack, new Rectangle(0.5, 0.5, -1, -1), AbsoluteLayoutFlags.PositionProportional);

            Content = layout;
        }
    }
}
