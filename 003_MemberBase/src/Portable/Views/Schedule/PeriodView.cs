/*
 * Week navigator that shows the start date of the current week, with previous, next and today
 * buttons. Setting CurrentDate always re-renders the label and style. Advance moves by the tapped
 * button's week offset and raises CurrentWeekChanged, while GetToToday jumps back to the current
 * week and raises TodayClicked instead. The week start comes from the shared static
 * FirstDayOfWeek.
 */
using System;

using App.Platform;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;

using NodaTime;

using Xamarin.Forms;

namespace Member.Base.Views.Schedule
{
    [Provides(typeof(PeriodView))]
    public class PeriodView : StackLayout
    {
        protected Button PreviousButton;
        protected Button NextButton;
        protected Label DateLabel;
        protected Button _todayButton;

        private LocalDate _currentDate;

        public LocalDate CurrentDate
        {
            get
            {
                return _currentDate;
            }
            set
            {
                _currentDate = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Shared by all instances and read only when jumping to today, so changing it does not
        /// move a CurrentDate that is already set.
        /// </summary>
        public static DayOfWeek FirstDayOfWeek { get; set; } = DayOfWeek.Monday;

        public event  System.Action<PeriodView, LocalDate> CurrentWeekChanged;
        public event  System.Action<PeriodView> TodayClicked;

        public PeriodView()
        {
            PreviousButton = new Button
            {
                CommandParameter = -1,
                StyleClass = new[] { "StackLayoutPeriodViewButtonPreviousPeriod" },
                StyleId = "PreviousPeriod",
            };
            NextButton = new Button
            {
                CommandParameter = 1,
                StyleClass = new[] { "StackLayoutPeriodViewButtonNextPeriod" },
                StyleId = "NextPeriod",
            };
            DateLabel = new Label
            {
                StyleClass = new[] { "StackLayoutPeriodViewLabel" },
                StyleId = "Next",
            };

            // No-op handlers let the events be raised without null checks even when nothing is
            // subscribed.
            CurrentWeekChanged = (a, b) => { };
            TodayClicked = (a) => { };
            StyleClass = new[] { "StackLayoutPeriodView" };
            Orientation = StackOrientation.Horizontal;
            VerticalOptions = LayoutOptions.Center;

            // SetupControls runs before the first CurrentDate assignment, so the children and the
            // today button exist when the setter first calls UpdateView.
            SetupControls();

            var today = Resolver.Resolve<Clock>().Today;
            CurrentDate = today.GetStartDayOfWeek(FirstDayOfWeek);
        }

        protected virtual void SetupControls()
        {
            Children.Add(PreviousButton);
            Children.Add(DateLabel);
            Children.Add(NextButton);
            // Both buttons share Advance, and their CommandParameter of -1 or 1 is the week
            // offset.
            PreviousButton.Command = new Command<int>(Advance);
            NextButton.Command = new Command<int>(Advance);

            _todayButton = new Button
            {
                Command = new Command(GetToToday),
                Text = Resolver.Resolve<Localization>().SchedulePage.TodayButtonText,
                StyleClass = new[] { "StackLayoutPeriodViewButtonTodayButton" },
                ClassId = "TodayButton",
                StyleId = "TodayButton"
            };

            Children.Add(_todayButton);
        }

        /// <summary>
        /// Example: Monday the 8th with 1 becomes Monday the 15th. The setter re-renders before the
        /// event fires.
        /// </summary>
        protected void Advance(int weeks)
        {
            CurrentDate = CurrentDate.PlusWeeks(weeks);
            CurrentWeekChanged(this, CurrentDate);
        }

        /// <summary>
        /// This does not raise CurrentWeekChanged, so listeners need TodayClicked to catch this
        /// jump.
        /// </summary>
        protected void GetToToday()
        {
            var today = Resolver.Resolve<Clock>().Today;
            CurrentDate = today.GetStartDayOfWeek(FirstDayOfWeek);
            TodayClicked(this);
        }

        protected virtual void UpdateView()
        {
            DateLabel.Text = string.Format(Resolver.Resolve<Localization>().SchedulePage.WeekOfText, CurrentDate.ToString("dd/MM/yyyy", Resolver.Resolve<Localization>().Culture));

            // CurrentDate is a week start, so the current week itself counts. With today a
            // Wednesday the 10th and Monday the 8th shown, Previous is hidden, which stops
            // navigation into earlier weeks.
            if (CurrentDate <= Resolver.Resolve<Clock>().Today)
            {
                ClassId = "Today";
                StyleClass = new[] { "StackLayoutPeriodView", "StackLayoutPeriodViewToday" };
                PreviousButton.IsVisible = false;
            }
            else
            {
                StyleClass = new[] { "StackLayoutPeriodView" };
                ClassId = "";
                PreviousButton.IsVisible = true;
                NavigableElementHelper.ReloadStyleClass(PreviousButton);
            }
        }
    }
}
