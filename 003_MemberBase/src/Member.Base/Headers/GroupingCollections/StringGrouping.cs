/*
 * Groups items under a name for a grouped list. The short label is the first character of the
 * name, so "Running" shows as "R", and Name must hold at least one character.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Member.Base.Headers.GroupingCollections
{
    public class StringGrouping<T> : ObservableCollection<T>
    {
        public string Name { get; set; }

        public StringGrouping(string name, IEnumerable<T> items)
        {
            Name = name;
            foreach (T item in items)
            {
                Add(item);
            }
        }

        public string GroupShortNameBinding
        {
            get { return Name.Substring(0, 1); }
        }
    }
}
