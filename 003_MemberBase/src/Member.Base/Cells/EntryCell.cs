/*
 * A form row pairing a title label with an editable text entry in a two-column grid, with a
 * separator along the bottom. Label, Placeholder and IsPassword store nothing themselves; each
 * reads and writes straight through to TitleLabel or ValueEntry.
 */
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using ViewCell = App.Platform.Forms.ViewCell;

namespace Member.Base.Cells
{
    public class EntryCell : ViewCell
    {
        protected Label TitleLabel { get; set; } = new Label
        {
            StyleClass = new[] { "EntryCellStackLayoutLabelTitle" },
            ClassId = "Title",
            VerticalOptions = LayoutOptions.Center
        };

        /// <summary>
        /// An ExtendedEntry with HasBorder false, so the field draws no outline of its own; typed
        /// text is read from this property.
        /// </summary>
        public Entry ValueEntry { get; set; } = new ExtendedEntry
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HasBorder = false
        };

        public EntryCell()
        {
            // The title column takes its label's width and the entry gets all the remaining space.
            var grid = new Grid
            {
                StyleClass = new[] { "EntryCellStackLayout" },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
            };

            grid.Children.Add(TitleLabel);
            grid.Children.Add(ValueEntry, 1, 0);

            var separator = new BoxView
            {
                StyleClass = new[] { "CellSeparator" },
                HeightRequest = 0.5,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill
            };
            // Placed in cell 0,0 and spanned over both columns so the bottom-aligned line crosses
            // the whole row.
            grid.Children.Add(separator, 0, 0);
            Grid.SetColumnSpan(separator, 2);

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

        public string Placeholder
        {
            get { return ValueEntry.Placeholder; }
            set { ValueEntry.Placeholder = value; }
        }

        public bool IsPassword
        {
            get { return ValueEntry.IsPassword; }
            set { ValueEntry.IsPassword = value; }
        }
    }
}
