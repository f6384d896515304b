using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Member.Base.Views.BottomToolbars
{
	/// <summary>
	/// RollerEntryItem
	/// </summary>
	public class RollerEntryItem
	{
		/// <summary>
		/// Gets or sets the position where item should be places while creating all items
		/// </summary>
		/// <value>The sort position.</value>
		public int SortPosition { get; set; }
		/// <summary>
		/// Gets the items source.
		/// </summary>
		/// <value>The items source.</value>
		public List<object> ItemsSource { get; protected set; }
		/// <summary>
		/// Gets the name selector.
		/// </summary>
		/// <value>The name selector.</value>
		public Func<object, string> NameSelector { get; protected set; }
		/// <summary>
		/// Gets the label selector.
		/// </summary>
		/// <value>The label selector.</value>
		public Func<object, string> LabelSelector { get; protected set; }
		/// <summary>
		/// Gets the update action.
		/// </summary>
		/// <value>The update action.</value>
		public Action<object> UpdateAction { get; protected set; }
		/// <summary>
		/// Gets or sets the selected value.
		/// </summary>
		/// <value>The selected value.</value>
		public object SelectedValue { get; set; }
		/// <summary>
		/// Gets or sets the command.
		/// </summary>
		/// <value>The command.</value>
		public System.Windows.Input.ICommand Command { get; set; }
		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public double Width { get; set; } = -1;
		/// <summary>
		/// Gets or sets the layout options.
		/// </summary>
		/// <value>The layout options.</value>
		public LayoutOptions? LayoutOptions { get; set; } = null;

	}

	/// <summary>
	/// RollerEntryItem
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <seealso cref="Member.Base.Views.BottomToolbars.RollerEntryItem" />
	public sealed class RollerEntryItem<T> : RollerEntryItem where T : class
	{
		/// <summary>
		/// Sets the items source.
		/// </summary>
		/// <value>The set items source.</value>
		public List<T> SetItemsSource { set => ItemsSource = new List<object>(value ?? Enumerable.Empty<object>()); }
		/// <summary>
		/// Sets the name selector.
		/// </summary>
		/// <value>The set name selector.</value>
		public Func<T, string> SetNameSelector { set => NameSelector = v => value.Invoke(v as T); }
		/// <summary>
		/// Sets the label selector.
		/// </summary>
		/// <value>The set label selector.</value>
		public Func<T, string> SetLabelSelector { set => LabelSelector = v => value.Invoke(v as T); }
		/// <summary>
		/// Sets the update action.
		/// </summary>
		/// <value>The set update action.</value>
		public Action<T> SetUpdateAction { set => UpdateAction = v => value.Invoke(v as T); }
	}
}
