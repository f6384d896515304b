/*
 * Adds bulk replace, add and remove to ObservableCollection. Each raises a single Reset
 * notification instead of one event per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace App.Platform.Utils
{
	public class ObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
	{
		public void Replace(IEnumerable<T> items)
		{
			// Throws if a CollectionChanged handler tries to change the collection while several
			// handlers are listening.
			CheckReentrancy();
			// Writing to Items bypasses the per-item events, so listeners see only the final
			// Reset.
			Items.Clear();
			foreach (var item in items)
				Items.Add(item);
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public void AddRange(IEnumerable<T> items)
		{
			CheckReentrancy();
			foreach (var item in items)
				Items.Add(item);
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public void RemoveRange(IEnumerable<T> items)
		{
			CheckReentrancy();
			// List removal takes out only the first matching occurrence of each item.
			foreach (var item in items)
				Items.Remove(item);
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}
}
