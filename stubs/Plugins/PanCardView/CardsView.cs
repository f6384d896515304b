// Stand-in for PanCardView (CardsView, CarouselView): a layout that shows the card of the selected item, built from its template,
// moves to the next or previous item on a pan or on its slide-show timer, and keeps its indicators and other children above the card.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using PanCardView.Processors;
using Xamarin.Forms;

namespace PanCardView
{
	public class CardsView : AbsoluteLayout
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView), null,
			propertyChanged: (b, o, n) => ((CardsView)b).OnItemsSourceChanged((IList)o, (IList)n));
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), null,
			propertyChanged: (b, o, n) => ((CardsView)b).ShowCard(0, force: true));
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), -1, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((CardsView)b).ShowCard(Math.Sign((int)n - (int)o), force: false));
		static readonly BindablePropertyKey ItemsCountPropertyKey = BindableProperty.CreateReadOnly(nameof(ItemsCount), typeof(int), typeof(CardsView), 0);
		public static readonly BindableProperty ItemsCountProperty = ItemsCountPropertyKey.BindableProperty;
		public static readonly BindableProperty IsCyclicalProperty = BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CardsView), false);
		public static readonly BindableProperty IsPanInteractionEnabledProperty = BindableProperty.Create(nameof(IsPanInteractionEnabled), typeof(bool), typeof(CardsView), true);
		public static readonly BindableProperty SlideShowDurationProperty = BindableProperty.Create(nameof(SlideShowDuration), typeof(int), typeof(CardsView), 0,
			propertyChanged: (b, o, n) => ((CardsView)b).RestartSlideShow());
		public static readonly BindableProperty ItemAppearingCommandProperty = BindableProperty.Create(nameof(ItemAppearingCommand), typeof(ICommand), typeof(CardsView), null);

		readonly PanGestureRecognizer pan = new PanGestureRecognizer();
		double panTotalX;
		int slideShowGeneration;

		public CardsView() : this(new CardsProcessor()) { }

		public CardsView(ICardProcessor processor)
		{
			Processor = processor ?? throw new ArgumentNullException(nameof(processor));
			pan.PanUpdated += OnPanUpdated;
			GestureRecognizers.Add(pan);
		}

		public ICardProcessor Processor { get; }

		public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

		public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

		public int ItemsCount => (int)GetValue(ItemsCountProperty);

		// Whether moving on from the last item goes to the first one, and back from the first to the last.
		public bool IsCyclical { get => (bool)GetValue(IsCyclicalProperty); set => SetValue(IsCyclicalProperty, value); }

		public bool IsPanInteractionEnabled { get => (bool)GetValue(IsPanInteractionEnabledProperty); set => SetValue(IsPanInteractionEnabledProperty, value); }

		// Milliseconds between automatic moves to the next item; 0 turns the slide show off.
		public int SlideShowDuration { get => (int)GetValue(SlideShowDurationProperty); set => SetValue(SlideShowDurationProperty, value); }

		// Executed with the item whose card has come to the front.
		public ICommand ItemAppearingCommand { get => (ICommand)GetValue(ItemAppearingCommandProperty); set => SetValue(ItemAppearingCommandProperty, value); }

		// The card on the front, showing the selected item.
		public View CurrentView { get; private set; }

		public object SelectedItem => SelectedIndex >= 0 && SelectedIndex < ItemsCount ? ItemsSource[SelectedIndex] : null;

		// A move as a swipe or the slide show makes it: by one item forward (1) or back (-1); false at an end of a non-cyclical view.
		public bool Move(int step)
		{
			var count = ItemsCount;
			if (count == 0 || step == 0)
				return false;
			var index = SelectedIndex + Math.Sign(step);
			if (index < 0 || index >= count)
			{
				if (!IsCyclical)
					return false;
				index = (index + count) % count;
			}
			if (index == SelectedIndex)
				return false;
			SelectedIndex = index;
			return true;
		}

		void OnItemsSourceChanged(IList oldItems, IList newItems)
		{
			if (oldItems is INotifyCollectionChanged oldObservable)
				oldObservable.CollectionChanged -= OnItemsChanged;
			if (newItems is INotifyCollectionChanged newObservable)
				newObservable.CollectionChanged += OnItemsChanged;
			Refresh();
			RestartSlideShow();
		}

		void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Refresh();
			RestartSlideShow();
		}

		// Recounts the items, keeps the selection within them and shows the selected item's card if it is another one.
		void Refresh()
		{
			var count = ItemsSource?.Count ?? 0;
			SetValue(ItemsCountPropertyKey, count);
			var index = count == 0 ? -1 : Math.Min(Math.Max(SelectedIndex, 0), count - 1);
			if (index != SelectedIndex)
				SelectedIndex = index;
			else
				ShowCard(0, force: false);
		}

		void ShowCard(int direction, bool force)
		{
			var item = SelectedItem;
			if (!force && CurrentView != null && ReferenceEquals(CurrentView.BindingContext, item) && item != null)
				return;

			if (CurrentView != null)
			{
				Children.Remove(CurrentView);
				CurrentView = null;
			}

			if (SelectedIndex < 0 || SelectedIndex >= ItemsCount)
				return;

			var view = CreateCard(item);
			if (view == null)
				return;
			SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
			SetLayoutFlags(view, AbsoluteLayoutFlags.All);
			view.BindingContext = item;
			CurrentView = view;
			// The card goes below the other children, so indicators stay on top of it.
			Children.Insert(0, view);
			Processor.HandleAppear(view, this, direction);

			var command = ItemAppearingCommand;
			if (command?.CanExecute(item) == true)
				command.Execute(item);
		}

		View CreateCard(object item)
		{
			var template = ItemTemplate;
			if (template is DataTemplateSelector selector)
				template = selector.SelectTemplate(item, this);
			var content = template?.CreateContent();
			return content as View ?? (content as ViewCell)?.View;
		}

		void OnPanUpdated(object sender, PanUpdatedEventArgs e)
		{
			if (!IsPanInteractionEnabled || CurrentView == null)
				return;
			switch (e.StatusType)
			{
				case GestureStatus.Started:
					panTotalX = 0;
					break;
				case GestureStatus.Running:
					panTotalX = e.TotalX;
					Processor.HandlePan(CurrentView, this, panTotalX);
					break;
				case GestureStatus.Completed:
					var threshold = Math.Max(20, Width / 5);
					var moved = Math.Abs(panTotalX) >= threshold && Move(panTotalX < 0 ? 1 : -1);
					if (!moved && CurrentView != null)
						Processor.HandleAppear(CurrentView, this, 0);
					panTotalX = 0;
					break;
				case GestureStatus.Canceled:
					Processor.HandleAppear(CurrentView, this, 0);
					panTotalX = 0;
					break;
			}
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();
			RestartSlideShow();
		}

		void RestartSlideShow()
		{
			var generation = ++slideShowGeneration;
			var duration = SlideShowDuration;
			if (duration <= 0 || ItemsCount < 2 || Parent == null)
				return;
			Device.StartTimer(TimeSpan.FromMilliseconds(duration), () =>
			{
				if (generation != slideShowGeneration || Parent == null)
					return false;
				Device.BeginInvokeOnMainThread(() =>
				{
					if (generation == slideShowGeneration && ItemsCount > 1)
						SelectedIndex = (SelectedIndex + 1) % ItemsCount;
				});
				return true;
			});
		}
	}

	// Cards that slide sideways, one beside the other.
	public class CarouselView : CardsView
	{
		public CarouselView() : base(new CarouselProcessor()) { }
	}
}
