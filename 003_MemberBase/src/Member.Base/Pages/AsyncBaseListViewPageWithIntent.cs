/*
 * Builds a list page with a search bar, a list view whose cells are resolved from the container,
 * and a footer that stacks the loading indicator, the load-failure view and the empty-state view.
 * The base SetupUI runs SetupControls and SetupLayout before this class adds the header hook and
 * footer, so ListView exists before either touches it. The loading, loaded and failed callbacks
 * toggle the three footer views. The footer is stretched to the list's visible height while one of
 * them shows, and collapsed to zero once items are displayed. Search text changes feed back into
 * the intent, and taps go to OnItemTapped.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using App.Platform.Forms.Effects;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using Member.Base.Views;
using SearchBar = App.Platform.Forms.Controls.SearchBar;
using ListView = App.Platform.Forms.Controls.ListView;
using ViewCell = App.Platform.Forms.ViewCell;

namespace Member.Base.Pages
{
    public class AsyncBaseListViewPageWithIntent<TIntent, CellType> : AsyncContentPageWithIntent<TIntent>
        where CellType : class
    {
        public SearchBar SearchBar { get; set; }
        public ListView ListView { get; set; }
        public NothingToShowView NothingToShowView { get; set; }
        public StackLayout ContentStackLayout { get; set; }

        /// <summary>
        /// Passed to every resolved cell that is a platform ViewCell, and read each time the
        /// template creates a cell.
        /// </summary>
        protected string[] _listCellBindings;

        /// <summary>
        /// True while an awaited OnItemTapped runs, so any tap that arrives during that time is
        /// dropped.
        /// </summary>
        protected bool doubleTapGuard = false;
        protected bool pageLoaded = false;
        /// <summary>
        /// Cleared on each fresh load; when it is true at OnPageLoaded, the footer keeps its full
        /// height and shows the empty-state view instead of collapsing.
        /// </summary>
        protected bool nothingToShow = false;

        protected override void SetupUI()
        {
            base.SetupUI();
            SetupListViewHeader();
            SetupListFooter();
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            SearchBar = new SearchBar();
            // Any text change re-applies the current intent, the same path that Reload takes.
            SearchBar.TextChanged += (sender, e) =>
            {
                SetIntent(Intent);
            };

			// RetainElement keeps one cell per item when stylesheets are enabled; otherwise cells
			// are recycled as rows scroll.
			var strategy = EnableStylesheet ? ListViewCachingStrategy.RetainElement : ListViewCachingStrategy.RecycleElement;
			ListView = new ListView(strategy)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None
            };
            ListView.ItemTapped += async (sender, e) =>
            {
                if (!doubleTapGuard)
                {
                    doubleTapGuard = true;
                    await OnItemTapped(e.Item);
                    doubleTapGuard = false;
                }
            };
            ListView.ItemTemplate = new DataTemplate(() =>
            {
                // The container's registration for CellType decides which cell is built, and only
                // platform ViewCells receive the binding names.
                var cell = Resolver.Resolve<CellType>();
                if (cell is ViewCell viewCell)
                {
                    viewCell.SetBindings(_listCellBindings);
                }

                return cell;
            });

            NothingToShowView = new NothingToShowView();
        }

        protected override void SetupLayout()
        {
            ContentStackLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    ListView
                },
            };

            if (BottomToolbar != null)
            {
                ContentStackLayout.Children.Add(BottomToolbar);
            }

            Content = ContentStackLayout;

            // Every page resize recomputes the list height against the page's other children.
            SizeChanged += BaseContentStackLayoutOnSizeChanged;
        }

		protected void BaseContentStackLayoutOnSizeChanged(object sender, EventArgs e)
		{
			if (Content is Layout<View> layout)
			{
				// Example: a layout 800 high with a 60-high bottom toolbar gives the list a height
				// request of 740.
				var heightSum = layout.Children.Sum(x => x != ListView ? x.Height : 0);
                ListView.HeightRequest = layout.Height - heightSum;
            }
        }

        protected virtual void SetupListViewHeader()
        { }

        protected virtual void SetupListFooter()
        {
            ListView.Footer = new StackLayout()
            {
                Padding = new Thickness(0, 0, 0, 1.0),
                Spacing = 0,
                Children = {
                    ActivityIndicator,
                    PageLoadFailedView,
                    NothingToShowView
                },
            };
        }

		protected override void SetupLoadingLayout()
		{
			// When the list already shows items, a reload keeps them on screen instead of clearing
			// back to the spinner.
			var isListViewReloadEnabled = ListView.ItemsSource?.OfType<object>().Any() ?? false;
			if (isListViewReloadEnabled)
				return;

			base.SetupLoadingLayout();

			// Clearing the items first lets the footer take the whole list height, so the spinner
			// sits in view.
			ListView.ItemsSource = null;
			nothingToShow = false;
			UpdateListViewFooterHeight();

			ActivityIndicator.IsVisible = true;
			PageLoadFailedView.IsVisible = false;
			NothingToShowView.IsVisible = false;
		}

        protected override void OnPageLoaded()
        {
            pageLoaded = true;
            if (!nothingToShow)
            {
                ActivityIndicator.IsVisible = false;
                PageLoadFailedView.IsVisible = false;
                NothingToShowView.IsVisible = false;

                // Items are showing, so the footer collapses to zero height and no longer takes up
                // space below them.
                if (ListView.Footer != null)
                {
                    (ListView.Footer as StackLayout).HeightRequest = 0;
                }
            }
            else
            {
                UpdateListViewFooterHeight();

                ActivityIndicator.IsVisible = false;
                PageLoadFailedView.IsVisible = false;
                NothingToShowView.IsVisible = true;
            }
        }

        protected override void OnPageFailed()
        {
            // The failure view is shown inside the list footer, with the items cleared so the
            // footer can fill the list's height.
            ListView.ItemsSource = null;
            UpdateListViewFooterHeight();

            ActivityIndicator.IsVisible = false;
            PageLoadFailedView.IsVisible = true;
            NothingToShowView.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Until a load finishes, the footer is resized here to match the list's current
            // height.
            if (!pageLoaded)
            {
                UpdateListViewFooterHeight();
            }
        }

        protected void UpdateListViewFooterHeight()
        {
            // Example: a list 700 high with a 100-high header and no keyboard gives a 600 footer;
            // a visible keyboard shrinks it further.
            double headerHeight = ListView.Header != null ? (ListView.Header as View).Height : 0;

            if (ListView.Footer != null)
            {
                (ListView.Footer as StackLayout).HeightRequest =
                    (ListView.Height - headerHeight - KeyboardHeight);
            }
        }

        /// <summary>
        /// The default does nothing; subclasses override it to react to a tapped item, and further
        /// taps are ignored until the returned task ends.
        /// </summary>
        protected virtual System.Threading.Tasks.Task OnItemTapped(object item)
        {
            return System.Threading.Tasks.Task.FromResult(false);
        }
    }
}
