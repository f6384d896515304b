using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace App.Platform.Forms
{
	/// <summary>
	/// Shows one item of <see cref="ItemsSource"/> at a time, the one at <see cref="SelectedIndex"/>,
	/// as the view <see cref="ItemTemplate"/> makes for it.
	/// </summary>
	public class CarouselView : ContentView
	{
		public enum IndicatorStyleEnum
		{
			None,
			Dots,
			Tabs
		}

		public static readonly BindableProperty IndicatorStyleProperty =
			BindableProperty.Create(nameof(IndicatorStyle), typeof(IndicatorStyleEnum), typeof(CarouselView), IndicatorStyleEnum.Dots);

		public static readonly BindableProperty ItemsSourceProperty =
			BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CarouselView), null,
				propertyChanged: (bindable, oldValue, newValue) => ((CarouselView)bindable).OnItemsSourceChanged(oldValue, newValue));

		public static readonly BindableProperty ItemTemplateProperty =
			BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), null,
				propertyChanged: (bindable, oldValue, newValue) => ((CarouselView)bindable).ShowSelectedItem());

		/// <summary>
		/// Always coerced into the items' range before it is stored, so SelectedItem and the shown
		/// view never see an index past the end.
		/// </summary>
		public static readonly BindableProperty SelectedIndexProperty =
			BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
				coerceValue: (bindable, value) => ((CarouselView)bindable).CoerceIndex((int)value),
				propertyChanged: (bindable, oldValue, newValue) => ((CarouselView)bindable).ShowSelectedItem());

		public IndicatorStyleEnum IndicatorStyle
		{
			get { return (IndicatorStyleEnum)GetValue(IndicatorStyleProperty); }
			set { SetValue(IndicatorStyleProperty, value); }
		}

		public IList ItemsSource
		{
			get { return (IList)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public DataTemplate ItemTemplate
		{
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		public int SelectedIndex
		{
			get { return (int)GetValue(SelectedIndexProperty); }
			set { SetValue(SelectedIndexProperty, value); }
		}

		/// <summary>The item shown, or null when there are no items.</summary>
		public object SelectedItem
		{
			get
			{
				var items = ItemsSource;
				var index = SelectedIndex;
				return items != null && index >= 0 && index < items.Count ? items[index] : null;
			}
		}

		/// <summary>
		/// Clamps to 0..count-1, and the index is 0 when there are no items. With 3 items, 5 gives
		/// 2 and -1 gives 0.
		/// </summary>
		protected int CoerceIndex(int index)
		{
			var count = ItemsSource?.Count ?? 0;

			if (count == 0 || index < 0)
			{
				return 0;
			}

			return index >= count ? count - 1 : index;
		}

		/// <summary>
		/// A changed index is stored, and its propertyChanged shows the item, so the early return
		/// avoids building the view twice.
		/// </summary>
		protected void OnItemsChanged()
		{
			var index = CoerceIndex(SelectedIndex);

			if (index != SelectedIndex)
			{
				SelectedIndex = index;
				return;
			}

			ShowSelectedItem();
		}

		/// <summary>
		/// Unsubscribes the replaced list so its later changes no longer redraw this carousel.
		/// </summary>
		private void OnItemsSourceChanged(object oldValue, object newValue)
		{
			if (oldValue is INotifyCollectionChanged oldItems)
			{
				oldItems.CollectionChanged -= OnCollectionChanged;
			}

			if (newValue is INotifyCollectionChanged newItems)
			{
				newItems.CollectionChanged += OnCollectionChanged;
			}

			OnItemsChanged();
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnItemsChanged();
		}

		protected void ShowSelectedItem()
		{
			var item = SelectedItem;
			var template = ItemTemplate;

			if (item == null || template == null)
			{
				Content = null;
				return;
			}

			if (template is DataTemplateSelector selector)
			{
				template = selector.SelectTemplate(item, this);
			}

			// A selector may pick a template per item. A null template or content that is not a
			// View leaves the carousel empty.
			var view = template?.CreateContent() as View;

			if (view != null)
			{
				view.BindingContext = item;
			}

			Content = view;
		}
	}
}
