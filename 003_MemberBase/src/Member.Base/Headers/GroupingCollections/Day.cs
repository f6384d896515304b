/*
 * Groups items under one calendar date for a grouped list and exposes a short weekday label for
 * the group index.
 */
using Member.Base.Api.Models.Serialize.Occurrence;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using NodaTime;

namespace Member.Base.Headers.GroupingCollections
{
    public class Day<T> : ObservableCollection<T>
    {
        public LocalDate Date { get; set; }

        public Day(LocalDate date, IEnumerable<T> items)
        {
            Date = date;
            foreach (T item in items)
            {
                Add(item);
            }
        }

        public string GroupShortNameBinding
        {
            get
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // NodaTime numbers weekdays from Monday = 1 to Sunday = 7, so index 0 is
                    // padding. A Wednesday gives 3, which is "W" here and "WED" below.
                    string[] sa = { "", "M", "T", "W", "T", "F", "S", "S" };
                    return sa[(int)Date.DayOfWeek];
                }

                string[] sa2 = { "", "MON", "TUE", "WED", "THU", "FRI", "SAT", "SUN" };
                return sa2[(int)Date.DayOfWeek];
            }
        }
    }
}
