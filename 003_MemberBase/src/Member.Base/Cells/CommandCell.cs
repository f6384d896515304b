/*
 * A tappable row with a title on the left, an optional image in a 40-wide right column and a thin
 * separator along the bottom. Tapping anywhere on the grid executes Command with a null parameter,
 * and Label reads and writes the title text.
 */
using System.Windows.Input;
using App.Platform.Forms;
using Xamarin.Forms;
using ViewCell = App.Platform.Forms.ViewCell;

namespace Member.Base.Cells
{
    public class CommandCell : ViewCell
    {
        public Label TitleLabel { get; set; } = new Label
        {
            StyleClass = new[] { "CommandCellStackLayoutLabel" },
            ClassId = "Title"
        };

        protected Image OptionalImage { get; set; } = new Image
        {
            StyleClass = new[] { "CommandCellStackLayoutImage" },
            HorizontalOptions = LayoutOptions.EndAndExpand
        };

        public ICommand Command { get; set; }

        public CommandCell()
        {
            var grid = new Grid
            {
                StyleClass = new[] { "CommandCellStackLayout" },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 40 }
                },
            };

            grid.Children.Add(TitleLabel);
            // Column 1 is the fixed 40-unit column; the title fills the remaining star column.
            grid.Children.Add(OptionalImage, 1, 0);

            var separator = new BoxView
            {
                StyleClass = new[] { "CellSeparator" },
                HeightRequest = 0.5,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill
            };
            grid.Children.Add(separator);
            // Spanning both columns lets the bottom-aligned separator run the full width of the
            // row.
            Grid.SetColumnSpan(separator, 2);

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // When no Command is set, the tap is ignored.
                Command?.Execute(null);
            };
            grid.GestureRecognizers.Add(tap);

            View = grid;
        }

        public string Label
        {
            get { return TitleLabel.Text; }
            set
            {
                TitleLabel.Text = value;
            }
        }
    }
}
