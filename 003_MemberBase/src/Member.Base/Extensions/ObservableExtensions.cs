using App.Platform.Utils;
using System.Collections.Generic;

namespace Member.Base.Extensions
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Updates the collection using only Add, Remove, and Move so that animations work.
        /// The highest complexity example would be when an item is being moved and inserted into the same collection
        /// </summary>
        public static void UpdateCollection<T>(this ObservableCollection<T> collection, IList<T> newCollection)
        {
            // Null or empty input clears everything in one Clear call.
            if (newCollection == null || newCollection.Count == 0)
            {
                collection.Clear();
                return;
            }

            int newIndex = 0;
            foreach (var newItem in newCollection)
            {
                // Positions before newIndex already match newCollection.
                if (collection.Count > newIndex)
                {
                    int oldIndex = collection.IndexOf(newItem);
                    if (oldIndex < 0)
                    {
                        collection.Insert(newIndex, newItem);
                    }
                    else if (oldIndex > newIndex)
                    {
                        // An item found further down is moved up, not removed and re-added.
                        // Example: [A,B,C] to [C,A,B] is a single Move(2,0).
                        collection.Move(oldIndex, newIndex);
                    }
                    else if (!EqualityComparer<T>.Default.Equals(collection[newIndex], newItem))
                    {
                        collection.Insert(newIndex, newItem);
                    }
                }
                else
                {
                    collection.Add(newItem);
                }

                newIndex++;
            }

            // Everything past the matched prefix is surplus; newIndex now equals
            // newCollection.Count.
            while (collection.Count > newCollection.Count)
            {
                collection.RemoveAt(newIndex);
            }
        }
    }
}
