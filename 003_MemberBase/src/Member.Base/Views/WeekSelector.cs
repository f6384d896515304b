/*
 * Renders a seven-day strip between previous and next week buttons and tracks a selected LocalDate
 * that starts at today and cannot move before it. Every assignment to Day goes through UpdateView,
 * which rebuilds the day labels, selection styling and commands, then raises OnDateChanged. Day
 * taps and week shifts set Day first and only then clamp it to today, so picking a past date
 * triggers a second update.
 */
using System;
using Xamarin.Forms;
using NodaTime;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Forms.Controls;

namespace Member.Base.Views
{
    public class WeekSelector : StackLayout
    {
        protected ExtendedButton PreviousWeek;
        protected ExtendedButton NextWeek;
        protected Label DateLabel;
        /// <summary>
        /// Exactly seven buttons, one per position in the strip; UpdateView indexes them 0 to 6.
        /// </summary>
        protected ExtendedButton[] Days;

        protected LocalDate day;
        public LocalDate Day
        {
            get => day;
            set
            {
                day = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Raised on every Day assignment, including the initial one in SetupUI. It starts as a
        /// no-op, so it can be invoked without a null check.
        /// </summary>
        public event Action<LocalDate> OnDateChanged;

        public WeekSelector() 
        {
            PreviousWeek = new ExtendedButton 
            { 
                StyleClass = new[] { "WeekSelectorStackLayoutExtendedButtonPrevious" },
                ClassId = "Previous",
                CommandParameter = -1,
            };
            NextWeek = new ExtendedButton
            {
                StyleClass = new[] { "WeekSelectorStackLayoutExtendedButtonNext" },
                ClassId = "Next",
                CommandParameter = 1,
            };
            DateLabel = new Label { StyleClass = new[] { "WeekSelectorStackLayoutLabel" } };
            Days = new[]
            {
                new ExtendedButton { StyleClass = new[] { "WeekSelectorStackLayoutExtendedButton" } },
                new ExtendedButton { StyleClass = new[] { "WeekSelectorStackLayoutExtendedButton" } },
                new ExtendedButton { StyleClass = new[] { "WeekSelectorStackLayoutExtendedButton" } },
                new ExtendedButton { StyleClass = new[] { "WeekSelectorStackLayoutExtendedButton" } },
                new ExtendedButton { StyleClass = new[] { "WeekSelectorStackLayoutExtendedButton" } },
                new ExtendedButton { StyleClass = new[] { "WeekSelectorStackLayoutExtendedButton" } },
                new ExtendedButton { StyleClass = new[] { "WeekSelectorStackLayoutExtendedButton" } },
            };
            this.OnDateChanged = (_) => { };

            // Must run after Days and the week buttons exist, because setting Day here immediately
            // calls UpdateView.
            SetupUI();
        }

        protected void SetupUI() 
        {
            Children.Add(new StackLayout 
            {
                StyleClass = new[] { "WeekSelectorStackLayout" },
                ClassId = "Days",
                Children = 
                {
                    PreviousWeek,
                    Days[0],
                    Days[1],
                    Days[2],
                    Days[3],
                    Days[4],
                    Days[5],
                    Days[6],
                    NextWeek,
                },
            });

            Day = Resolver.Resolve<Clock>().Today;
        }

        protected void OnDayClick(object argument) 
        {
            // argument is the LocalDate stored as the tapped button's CommandParameter.
            Day = (LocalDate)argument;
            AdjustDateIfLessThenToday();
        }
        private void AdjustDateIfLessThenToday() 
        {
            if (Day < Resolver.Resolve<Clock>().Today) 
            {
                Day = Resolver.Resolve<Clock>().Today;
            }
        }
        protected void OnShiftClick(object argument) 
        { 
            // argument is the button's CommandParameter: -1 for previous, 1 for next.
            Day = day.PlusWeeks((int)argument);
            AdjustDateIfLessThenToday();
        }
        protected void UpdateView() 
        {
            var today = Resolver.Resolve<Clock>().Today;

            // IsoDayOfWeek runs from Monday 1 to Sunday 7, so delta is the offset from day's
            // weekday to today's weekday.
            var delta = today.DayOfWeek - day.DayOfWeek;

            // The strip always starts on today's weekday. Example: today is Wednesday and day is a
            // Monday, so delta is 2 and gives the Wednesday after that Monday. That is past day,
            // so the code steps back a week to the Wednesday before it, and the strip from
            // Wednesday to Tuesday contains the Monday. If day is a Friday, delta is -2 and gives
            // the Wednesday before it, so no shift is needed.
            var firstDay = day.DayOfWeek < today.DayOfWeek 
                ? day.PlusDays(delta).PlusWeeks(-1)
                : day.PlusDays(delta);

            for (int i = 0; i < 7; i++) 
            {
                var current = firstDay.PlusDays(i);


                var dayText = current.ToString("ddd", Resolver.Resolve<Localization>().Culture);
                // Shows the first letter of the abbreviated day name above the day of the month;
                // an empty abbreviation yields empty text.
                Days[i].Text = dayText.Length > 0 ? $"{dayText.Substring(0, 1)}\n{current.Day}" : String.Empty;
                Days[i].ClassId = day == current ? "Selected" : "";
                Days[i].StyleClass = new[] { "WeekSelectorStackLayoutExtendedButton", day == current ? "WeekSelectorStackLayoutExtendedButtonSelected" : "" };
                // Commands are reassigned on every update, and each day button carries its own
                // date as the parameter.
                Days[i].Command = new Command(OnDayClick);
                Days[i].CommandParameter = current;
            }
            PreviousWeek.Command = new Command(OnShiftClick);
            NextWeek.Command = new Command(OnShiftClick);
            // Full date in the localized culture, upper-cased.
            DateLabel.Text = day.ToString("dddd dd MMM yyyy", Resolver.Resolve<Localization>().Culture).ToUpper();

            OnDateChanged(day);
        }
    }
}
