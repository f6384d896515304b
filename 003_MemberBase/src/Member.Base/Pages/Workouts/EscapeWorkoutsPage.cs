/*
 * Shows workouts as a grid of cells placed by hand in an absolute layout inside a scroll view, and
 * can add purchasable workout products to that grid. Loading fetches workouts through the workouts
 * controller and filters them. It may then append unpurchased, active products of type "workout"
 * to one shared list. After loading, that list drives cell placement: existing cells are refilled
 * and shown, new ones are resolved and positioned, and extra ones are hidden. A toolbar button
 * switches between all and private-only workouts and reloads. SetupControls must create the scroll
 * view before SetupLayout puts it into the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.IAP;
using App.Platform.Ioc;
using Member.Base.Api;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Cells;
using Member.Base.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using WorkoutsIndexRequest = Member.Base.Api.Models.Workouts.Index.Request;
using WorkoutsIndexResponse = Member.Base.Api.Models.Workouts.Index.Response;
using ProductsIndexRequest = Member.Base.Api.Models.ContentProviderProducts.Index.Request;
using ProductsIndexResponse = Member.Base.Api.Models.ContentProviderProducts.Index.Response;
using WorkoutIndex = Member.Base.Api.Models.Serialize.Workout.Index;
using ProductIndex = Member.Base.Api.Models.Serialize.ContentProviderProduct.Index;

namespace Member.Base.Pages.Workouts
{
	public class EscapeWorkoutsPage : WorkoutsPage
	{
		/// <summary>
		/// Static, so the choice holds for every instance of the page; when false, cell height
		/// comes from the display width instead of matching the cell width.
		/// </summary>
		public static bool UseSquareCells = false;

		public static bool ShouldShowPrivateFilterInToolbar = true;

		/// <summary>
		/// Static switch that, when false, makes LoadPageAsync skip the product request entirely.
		/// </summary>
		public static bool AllowProducts = true;

		/// <summary>
		/// Holds workouts first, then products, in the order cells are laid out; each item is
		/// handed to a cell as a plain object.
		/// </summary>
		protected List<object> WorkoutsAndProducts { get; set; }

		public bool ShowPrivateWorkoutsOnly { get; set; }

		public AbsoluteLayout CollectionView { get; set; }

		public ScrollView ScrollView { get; set; }

		public Button ToolbarPrivateWorkoutsButton { get; set; }

		public StackLayout LoadingStack { get; set; }

		/// <summary>
		/// Tablets get three columns and every other idiom gets two.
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

		public virtual double VerticalCellPadding { get; } = 15d;

		public virtual double HorizontalCellPadding { get; } = 15d;

		protected override void SetupListFooter()
		{
		}

		protected override void OnPageLoading()
		{
			base.OnPageLoading();
			if (base.Intent != null)
			{
				base.Title = base.Intent.Name;
			}
			// The grid is cleared and the loading overlay shown only when this page builds its own
			// grid.
			if (UseParentLogic)
			{
				CollectionView.Children.Clear();
				base.ActivityIndicator.IsVisible = true;
				LoadingStack.IsVisible = true;
			}
		}

		protected override async Task LoadPageAsync()
		{
			WorkoutsAndProducts = new List<object>();
			Workouts = new List<WorkoutIndex>();
			// Filters by starred state, search text and the intent's category, and sorts by title;
			// a failed status returns early and leaves both lists empty.
			WorkoutsIndexResponse workoutsResponse = await new WorkoutsController().IndexAsync(new WorkoutsIndexRequest
			{
				UnifiedFilters = new WorkoutsIndexRequest.UnifiedFiltersHash
				{
					Starred = ShowStarred,
					Fulltext = SearchBar.Text,
					CategoryIds = base.Intent?.Id
				},
				UnifiedSorting = new WorkoutsIndexRequest.UnifiedSortingHash
				{
					Title = true,
					CreatedAt = false
				}
			});
			if (workoutsResponse.StatusCode != StatusCode.Success)
			{
				return;
			}
			// Private-only filtering is done here, after the response arrives.
			if (ShowPrivateWorkoutsOnly)
			{
				workoutsResponse.Workouts = (from x in workoutsResponse.Workouts
				where x.Visibility == WorkoutIndex.VisibilityEnum.Private
				select x).ToList();
			}
			Workouts.AddRange(workoutsResponse.Workouts);
			WorkoutsAndProducts.AddRange(workoutsResponse.Workouts);
			// Products are not requested when they are disabled, when only starred workouts are
			// shown, or in private-only mode.
			if (!AllowProducts || (ShowStarred.HasValue && ShowStarred.Value) || ShowPrivateWorkoutsOnly)
			{
				return;
			}
			ProductsIndexResponse productsResponse = await new ContentProviderProductsController().IndexAsync(new ProductsIndexRequest
			{
				UnifiedFilters = new ProductsIndexRequest.UnifiedFiltersHash
				{
					Purchased = false,
					Inactive = false,
					CategoryIds = ((base.Intent != null && base.Intent.Id > 0) ? new List<string> { base.Intent.Id.ToString() } : null)
				}
			});
			if (productsResponse.StatusCode != StatusCode.Success)
			{
				return;
			}
			IEnumerable<ProductIndex> products = from x in productsResponse.ContentProviderProducts
			where x.ProductType == "workout"
			select x;
			WorkoutsAndProducts.AddRange(products);
			// Store ids come from every product in the response, not just the workout-type ones,
			// using the Apple id on iOS and the Google id elsewhere.
			if (Resolver.Resolve<Configuration>().UseNativeInApps)
			{
				IEnumerable<string> productIds = from x in productsResponse.ContentProviderProducts
				select (Device.RuntimePlatform == "iOS") ? x.AppleIapId : x.GoogleIapId;
				Resolver.Resolve<IIAPManager>().OnProductsUpdated(productIds.ToList());
			}
		}

		/// <summary>
		/// For a page width of 375 with padding 15 and two per row, width is (375 - 15) / 2 - 15 =
		/// 165, so two cells and three gaps fill 375. Non-square height is 18 percent of the
		/// display width, capped at 135; a display 1080 wide gives 194, so 135.
		/// </summary>
		protected virtual Size CalculateCellSize(double cellPadding)
		{
			if (!UseSquareCells)
			{
				return new Size
				{
					Width = (base.Width - HorizontalCellPadding) / (double)CellsInRow - HorizontalCellPadding,
					Height = (double)Math.Min((int)((double)DeviceDisplay.MainDisplayInfo.Width * 0.18), 135)
				};
			}
			return new Size
			{
				Width = (base.Width - HorizontalCellPadding) / (double)CellsInRow - HorizontalCellPadding,
				Height = (base.Width - VerticalCellPadding) / (double)CellsInRow - VerticalCellPadding
			};
		}

		protected override void OnPageLoaded()
		{
			if (UseParentLogic)
			{
				int row = 0;
				int column = 0;
				int cellIndex = 0;
				int cellsInRow = CellsInRow;
				Size cellSize = CalculateCellSize(0.0);
				foreach (object item in WorkoutsAndProducts)
				{
					// The wrap happens before placing, so with two per row the third item lands in
					// row 1, column 0.
					if (column == cellsInRow)
					{
						column = 0;
						row++;
					}
					EscapeWorkoutCell escapeWorkoutCell = null;
					// A cell is created only when no child exists at this index; with width 165
					// and padding 15, column 1 gets x = 15 + 180 = 195.
					if (CollectionView.Children.Count <= cellIndex)
					{
						escapeWorkoutCell = Resolver.Resolve<EscapeWorkoutCell>();
						double x = HorizontalCellPadding + (cellSize.Width + HorizontalCellPadding) * (double)column;
						double y = VerticalCellPadding + (cellSize.Height + VerticalCellPadding) * (double)row;
						CollectionView.Children.Add(escapeWorkoutCell, new Rectangle(x, y, cellSize.Width, cellSize.Height), AbsoluteLayoutFlags.None);
					}
					else
					{
						// A reused cell keeps the rectangle it was first added with and is only
						// shown again and refilled.
						escapeWorkoutCell = (CollectionView.Children[cellIndex] as EscapeWorkoutCell);
						escapeWorkoutCell.IsVisible = true;
					}
					escapeWorkoutCell.OnModelUpdated(item);
					column++;
					cellIndex++;
				}
				// Surplus cells from an earlier, longer list are hidden rather than removed, so
				// later loads can reuse them.
				for (; cellIndex < CollectionView.Children.Count; cellIndex++)
				{
					CollectionView.Children[cellIndex].IsVisible = false;
				}
				LoadingStack.IsVisible = false;
				ScrollView.IsVisible = true;
			}
			base.OnPageLoaded();
		}

		protected override void SetupControls()
		{
			base.SetupControls();
			// Without parent logic, CollectionView and ScrollView are not created here.
			if (UseParentLogic)
			{
				AbsoluteLayout collectionView = new AbsoluteLayout
				{
					ClassId = "CollectionView"
				};
				CollectionView = collectionView;
				ScrollView = new ScrollView
				{
					Content = CollectionView,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
			}
		}

		protected override void SetupLayout()
		{
			ContentStackLayout = new StackLayout
			{
				Spacing = 0.0
			};
			// Relies on ScrollView having been created in SetupControls.
			ContentStackLayout.Children.Add(ScrollView);
			ContentStackLayout.Children.Add(PageLoadFailedView);
			if (BottomToolbar != null)
			{
				ContentStackLayout.Children.Add(BottomToolbar);
			}
			LoadingStack = new StackLayout();
			LoadingStack.Children.Add(base.ActivityIndicator);
			LoadingStack.Children.Add(new Label
			{
				Text = Localization.Loading
			});
			AbsoluteLayout rootLayout = new AbsoluteLayout();
			// The content fills the page proportionally. The loading stack is centred at its
			// automatic size and drawn on top because it is added later.
			rootLayout.Children.Add(ContentStackLayout, new Rectangle(0.0, 0.0, 1.0, 1.0), AbsoluteLayoutFlags.All);
			rootLayout.Children.Add(LoadingStack, new Rectangle(0.5, 0.5, -1.0, -1.0), AbsoluteLayoutFlags.PositionProportional);
			Content = rootLayout;
		}

		protected override void SetupToolbar()
		{
			base.SetupToolbar();
			if (ShouldShowPrivateFilterInToolbar)
			{
				ToolbarPrivateWorkoutsButton = new Button
				{
					StyleClass = new string[1] { "ToolbarLayoutButtonToolbarCircleButton" },
					Text = Localization.AllText,
					ClassId = "ToolbarCircleButton",
					Command = new Command(_ =>
					{
						// Reload runs loading again, so LoadPageAsync applies the flipped filter.
						ShowPrivateWorkoutsOnly = !ShowPrivateWorkoutsOnly;
						ToolbarPrivateWorkoutsButton.Text = (ShowPrivateWorkoutsOnly ? Localization.MyText : Localization.AllText);
						Reload();
					})
				};
				// Sets the initial label to match the current filter state.
				ToolbarPrivateWorkoutsButton.Text = (ShowPrivateWorkoutsOnly ? Localization.MyText : Localization.AllText);
				base.ToolbarElements.Add(ToolbarPrivateWorkoutsButton);
			}
		}
	}
}
