/*
 * A row that shows a title and a formatted date, and lets the user pick a new date through a
 * hidden DatePicker. Tapping the row seeds the picker from Date and focuses it. The picker's
 * DateSelected and Unfocused events write the result back into Date as a NodaTime LocalDate. Date
 * is a two-way bindable property whose setter stores the value and renders it into ValueLabel
 * using DateFormat and the culture of the resolved Localization.
 */
using App.Platform.Forms;
using App.Platform.Ioc;
using NodaTime;
using Xamarin.Forms;
using ViewCell = App.Platform.Forms.ViewCell;

namespace Member.Base.Cells
{
    public class DatePickerCell : ViewCell
    {
        /// <summary>
        /// Values set through a binding reach the store directly, so this change callback routes
        /// them through the Date setter to refresh ValueLabel. The setter's SetValue then repeats
        /// an equal value, which raises no further change.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(LocalDate?), typeof(DatePickerCell), null, Xamarin.Forms.BindingMode.TwoWay, null, null, (bindable, oldValue, newValue) =>
        {
            ((DatePickerCell)bindable).Date = (LocalDate?)newValue;
        });

        /// <summary>
        /// Never shown; it sits in column 0 only so that Focus can open the platform's date dialog.
        /// </summary>
        public DatePicker datePicker = new DatePicker
        {
            IsVisible = false
        };

        public Label TitleLabel { get; set; } = new Label
        {
            StyleClass = new[] { "DatePickerCellStackLayoutLabelTitle" },
            ClassId = "Title",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start
        };

        public Label ValueLabel { get; set; } = new Label
        {
            StyleClass = new[] { "DatePickerCellStackLayoutLabelValue" },
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof (Label))
        };

        protected Image OptionalImage { get; set; } = new Image
        {
            StyleClass = new[] { "DatePickerCellStackLayoutImage" },
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.End
        };

        /// <summary>
        /// Produces the weekday name, a two-digit day, the month name and a four-digit year.
        /// Changing it affects only dates set afterwards.
        /// </summary>
        public string DateFormat { get; set; } = "dddd dd MMMM yyyy";

        public DatePickerCell()
        {
            var grid = new Grid
            {
                StyleClass = new[] { "DatePickerCellStackLayout" },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 40 }
                },
            };

            grid.Children.Add(datePicker);
            grid.Children.Add(TitleLabel);
            grid.Children.Add(ValueLabel, 1, 0);
            grid.Children.Add(OptionalImage, 2, 0);

            var separator = new BoxView
            {
                StyleClass = new[] { "CellSeparator" },
                HeightRequest = 0.5,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill
            };
            grid.Children.Add(separator);
            // Spanning all three columns lets the bottom-aligned separator cross the whole row.
            Grid.SetColumnSpan(separator, 3);

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // With no Date, the picker keeps whatever date it already holds.
                if (Date.HasValue)
                {
                    // LocalDate has no time part, so it is joined with midnight to build the
                    // DateTime the picker needs.
                    var date = Date.Value + LocalTime.Midnight;
                    datePicker.Date = date.ToDateTimeUnspecified();
                }
                datePicker.Focus();
            };

            datePicker.DateSelected += (sender, e) =>
            {
                // The picker's time of day is dropped; only the date part is kept.
                Date = LocalDateTime.FromDateTime(e.NewDate).Date;
            };

            datePicker.Unfocused += (sender, e) =>
            {
                // While Date is still null, closing the picker does not set it; only DateSelected
                // can.
                if (!Date.HasValue)
                {
                    return;
                }
                var dateTime = LocalDateTime.FromDateTime(datePicker.Date);
                Date = dateTime.Date;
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
       
        public LocalDate? Date
        {
            get { return (LocalDate?)GetValue(DateProperty); }
            set
            {
                SetValue(DateProperty, value);
                // A null value leaves the previous text in ValueLabel.
                if (value != null)
                {
                    ValueLabel.Text = value.Value.ToString(DateFormat, Resolver.Resolve<Localization>().Culture);
                }
            }
        }
    }
}
