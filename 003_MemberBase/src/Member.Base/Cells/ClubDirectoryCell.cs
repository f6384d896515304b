/*
 * Shows a row of image tiles, one per name passed to SetBindings, each with a Show's image and its
 * title beneath. SetBindings must run after SetupUI because it adds a star column and an item view
 * to _mainLayout for each name. OnModelUpdated then fills the tiles from a Show array and hides
 * any extra tiles. Grid size changes are pushed to every tile's SetupLayout. A tap on a tile
 * climbs its parent chain to the nearest IGridListPage and hands it that tile's Show.
 */
using System;
using System.Collections.Generic;
using App.Platform.Forms;
using App.Platform.Ioc;
using FFImageLoading.Forms;
using Member.Base.Api.Models.Serialize.Directory;
using Member.Base.Pages.Shop;
using Xamarin.Forms;
using ViewCell = App.Platform.Forms.ViewCell;

namespace Member.Base.Cells
{
    [Provides(typeof(ClubDirectoryCell))]
    public class ClubDirectoryCell : ViewCell
    {
        /// <summary>
        /// Item views in column order; entry i is column i of _mainLayout and is filled from
        /// element i of the model array.
        /// </summary>
        readonly List<ClubDirectoryItemView> _sections = new List<ClubDirectoryItemView>();

        Grid _mainLayout;

        protected override void SetupUI()
        {
            ShouldHighLight = false;

            // Starts with one row and no columns; SetBindings adds the columns.
            _mainLayout = new Grid
            {
                StyleClass = new[] { "ClubDirectoryCellGridCell" },
                ClassId = "GridCell",
                RowDefinitions = new RowDefinitionCollection { new RowDefinition() },
                ColumnDefinitions = new ColumnDefinitionCollection(),
                ColumnSpacing = 10,
                RowSpacing = 0
            };

            _mainLayout.SizeChanged += (sender, e) =>
            {
                // Each tile gets the grid width less one ColumnSpacing, plus the full height. For
                // example, a 400x200 grid calls SetupLayout(390, 200); only the height is applied,
                // so every tile gets HeightRequest 200.
                _sections.ForEach(x => x.SetupLayout(_mainLayout.Width - _mainLayout.ColumnSpacing, _mainLayout.Height));
            };

            View = _mainLayout;
        }

        public override void SetBindings(params string[] propNameBindings)
        {
            // Only the number of names matters: three names give three equal star columns, with
            // tiles at columns 0, 1 and 2. Sections are appended and never cleared, so repeated
            // calls add further columns.
            int count = propNameBindings.Length;
            for (int i = 0; i < count; i++)
            {
                var sectionView = new ClubDirectoryItemView(i, count);

                _sections.Add(sectionView);
                _mainLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                _mainLayout.Children.Add(sectionView);
            }
        }

        protected override void OnModelUpdated(Object model)
        {
            base.OnModelUpdated(model);
            // Tiles beyond the array length are hidden and shows beyond the tile count are
            // ignored. For example, three tiles and two shows leave the third tile invisible.
            var strips = model as Show[];

            for (int i = 0; i < _sections.Count; i++)
            {
                if (i < strips.Length)
                {
                    _sections[i].IsVisible = true;
                    // The Show becomes the tile's BindingContext, which OnItemSelected later
                    // passes to the page.
                    _sections[i].BindingContext = strips[i];
                    _sections[i].Title.Text = strips[i].Title;
                    _sections[i].BackImage.Source = strips[i].ImageUrl;
                }
                else
                {
                    _sections[i].IsVisible = false;
                }
            }
        }

        public sealed class ClubDirectoryItemView : AbsoluteLayout
        {
            public CachedImage BackImage { get; } = new CachedImage
            {
                ClassId = "BackImage",
                Aspect = Aspect.AspectFill
            };

            public Label Title { get; } = new Label
            {
                StyleClass = new[] { "ClubDirectoryCellItemLabel" },
                ClassId = "Title"
            };

            readonly ContentView _border;

            public ClubDirectoryItemView(int index, int count)
            {
                // SetBindings always passes an index below count, so this is the index itself;
                // tile 1 of 3 gets Item Position1.
                ClassId = $"Item Position{index % count}";
            
                // Grid attached properties are set here so the tile lands in row 0, column index,
                // when the cell adds it.
                Grid.SetRow(this, 0);
                Grid.SetColumn(this, index);

                var border = _border = new ContentView
                {
                    StyleClass = new[] { "ClubDirectoryCellItemBorder" },
                    ClassId = "Border",
                    Content = BackImage
                };

                // Title is added after the border so it draws above the image.
                Children.Add(border);
                Children.Add(Title);

                GestureRecognizers.Add(new TapGestureRecognizer {Command = new Command(OnItemSelected)});
            }

            public void SetupLayout(double width, double height)
            {
                // Skips sizes that are not laid out yet, such as zero or negative values.
                if (width <= 0 || height <= 0)
                    return;

                HeightRequest = height;

                // The border fills the whole tile proportionally, leaving 30 units free at the
                // bottom for the title.
                _border.Margin = new Thickness(0, 0, 0, 30);
                SetLayoutBounds(_border, new Rectangle(0, 0, 1, 1));
                SetLayoutFlags(_border, AbsoluteLayoutFlags.All);

                // Only the position is proportional here. x .5 centres the title and y 1 puts it
                // on the bottom edge; width -1 lets it size itself, and height is a fixed 20.
                SetLayoutBounds(Title, new Rectangle(.5, 1, -1, 20));
                SetLayoutFlags(Title, AbsoluteLayoutFlags.PositionProportional);
            }

            void OnItemSelected()
            {
                // Walks up from the tile until it finds an IGridListPage or the chain ends; with
                // no such ancestor the tap does nothing.
                Element element = Parent;
                while (!(element is IGridListPage) && element != null)
                    element = element.Parent;
                (element as IGridListPage)?.OnItemSelected(BindingContext);
            }
        }
    }
}
