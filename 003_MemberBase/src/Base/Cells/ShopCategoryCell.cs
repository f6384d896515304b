/*
 * Shows one grid row of shop categories, one equal-width column per section, each column a tile
 * with a logo image, a title and a star button. The constructor builds the tiles and re-runs their
 * layout whenever the grid changes size. OnModelUpdated binds an array of categories to the tiles
 * in order and hides tiles past the array's end. Tapping a tile hands its category to the nearest
 * IGridListPage ancestor, and the star button flips the category's starred state and sends it
 * through StarsController.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Serialize.ContentProviderCategory;
using Member.Base.Pages.Shop;
using Member.Base.Views;
using Xamarin.Forms;
using App.Platform.Forms.Controls;

namespace Member.Base.Cells
{
  public class ShopCategoryCell : App.Platform.Forms.ViewCell
  {
    readonly List<ShopItemView> _sections = new List<ShopItemView>();
    public ShopCategoryCell(int sectionCount = 2)
    {
      ShouldHighLight = false;
      var mainLayout = new Grid
      {
        StyleClass = new[] { "ShopCategoryCellGridCell" },
        Padding = 10,
        ClassId = "GridCell",
        RowDefinitions = new RowDefinitionCollection {
          new RowDefinition()
        },
        ColumnDefinitions = new ColumnDefinitionCollection(),
        ColumnSpacing = 10,
        RowSpacing = 0
      };
      // Each section gets a star-width column, so all tiles share the row equally. Each tile puts
      // itself in column i in its own constructor.
      for (int i = 0; i < sectionCount; i++)
      {
        var item = new ShopItemView(i, sectionCount);
        _sections.Add(item);
        mainLayout.ColumnDefinitions.Add(new ColumnDefinition
        {
          Width = GridLength.Star
        });
        mainLayout.Children.Add(item);
      }
      mainLayout.SizeChanged += (sender, e) =>
      {
        // The tiles size their title and star areas from the grid's measured size, which is only
        // known after layout, so this runs on every size change.
        _sections.ForEach(x => x.SetupLayout(mainLayout.Width - mainLayout.ColumnSpacing, mainLayout.Height, sectionCount));
      };
      View = mainLayout;
    }

    protected override void OnModelUpdated(object model)
    {
      base.OnModelUpdated(model);
      var items = model as Api.Models.Serialize.ContentProviderCategory.Index[];
      for (int i = 0; i < _sections.Count; i++)
      {
        // A short last row, for example 3 categories in 2-column rows, leaves the second tile
        // hidden rather than showing data from an earlier binding.
        if (i < items.Length)
        {
          _sections[i].IsVisible = true;
          _sections[i].BindingContext = items[i];
          _sections[i].Title.Text = items[i].Name?.ToUpper();
          _sections[i].BackImage.Source = items[i].LogoUrl;
          // ClassId and StyleClass both carry the starred state. OnStarClicked toggles ClassId
          // from its current value, so it must match the model here.
          _sections[i].StarButton.ClassId = items[i].Starred ? "Starred" : null;
          _sections[i].StarButton.StyleClass = new[] { items[i].Starred ? "ShopCategoryCellItemButtonStarred" : "ShopCategoryCellItemButton" };
        }
        else
        {
          _sections[i].IsVisible = false;
        }
      }
    }

    public class ShopItemView : AbsoluteLayout
    {
      readonly int _index;
      readonly int _count;

      public CachedImage BackImage { get; }
      public EscapeTitleLabel Title { get; }
      public Button StarButton { get; set; }
      public LoadingStackLayout LoadingLayout { get; set; }

      public ShopItemView(int index, int count)
      {
        BackImage = new CachedImage()
        {
          ClassId = "BackImage",
          Aspect = Aspect.AspectFill
        };
        Title = new EscapeTitleLabel()
        {
          ClassId = "Title"
        };
        StyleClass = new[] { "ShopCategoryCellItem" };
        // The cell passes an index below count, so this is the column number, for example "Item
        // Position1".
        ClassId = $"Item Position{index % count}";
        StarButton = new Button
        {
          Command = new Command(OnStarClicked),
        };
        Grid.SetRow(this, 0);
        Grid.SetColumn(this, index);
        _index = index;
        _count = count;
        LoadingLayout = new LoadingStackLayout
        {
          Children =
          {
            StarButton
          }
        };
        // The bordered image is given proportional bounds covering the whole tile; the title and
        // star area get absolute bounds later in SetupLayout.
        Children.Add(new ContentView
        {
          StyleClass = new[] { "ShopCategoryCellItemBorder" },
          ClassId = "Border",
          Content = BackImage
        }, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
        Children.Add(Title);
        Children.Add(LoadingLayout);
        GestureRecognizers.Add(new TapGestureRecognizer
        {
          Command = new Command(OnItemSelected),
        });
      }

      void OnItemSelected()
      {
        var current = Parent;
        // Climbs the parent chain until it reaches an element implementing IGridListPage. If none
        // is found, the tap does nothing.
        while (!(current is IGridListPage) && current != null)
        {
          current = current.Parent;
        }

        (current as IGridListPage)?.OnItemSelected(BindingContext);
      }

      public void SetupLayout(double width, double height, int sections)
      {
        if (width <= 0 || height <= 0)
        {
          return;
        }
        // Worked example: a grid 400 wide with spacing 10 passes 390, then 390 / 2 - 10 * 1 = 185.
        // Height 200 becomes 190, which puts the title at y 130 and the 43-square star area at x
        // 142.
        width = width / _count - 10 * (sections - 1);
        height -= 10;
        HeightRequest = height;
        AbsoluteLayout.SetLayoutBounds(Title, new Rectangle(0, height - 60, width, 50));
        AbsoluteLayout.SetLayoutBounds(LoadingLayout, new Rectangle(width - 43, 0, 43, 43));
      }

      async void OnStarClicked()
      {
        // The button and the bound model change before the request is sent, so the new state shows
        // at once.
        StarButton.ClassId = StarButton.ClassId == null ? "Starred" : null;
        var item = BindingContext as Api.Models.Serialize.ContentProviderCategory.Index;
        item.Starred = !item.Starred;
        StarButton.StyleClass = new[] { item.Starred ? "ShopCategoryCellItemButtonStarred" : "ShopCategoryCellItemButton" };
        await new StarsController().StarContentProviderCategory(item.Id, item.Starred).ConfigureAwait(false);
      }
    }
  }
}
