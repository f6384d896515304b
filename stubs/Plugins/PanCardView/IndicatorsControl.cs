// Stand-in for PanCardView.Controls: a row of dots, one per item of a CardsView, the selected one styled apart.
using Xamarin.Forms;

namespace PanCardView.Controls
{
	public class IndicatorsControl : StackLayout
	{
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(IndicatorsControl), -1,
			propertyChanged: (b, o, n) => ((IndicatorsControl)b).Restyle());
		public static readonly BindableProperty ItemsCountProperty = BindableProperty.Create(nameof(ItemsCount), typeof(int), typeof(IndicatorsControl), 0,
			propertyChanged: (b, o, n) => ((IndicatorsControl)b).Rebuild());
		public static readonly BindableProperty UseParentAsBindingContextProperty = BindableProperty.Create(nameof(UseParentAsBindingContext), typeof(bool), typeof(IndicatorsControl), true);

		public IndicatorsControl()
		{
			Orientation = StackOrientation.Horizontal;
			Spacing = 5;
			Margin = new Thickness(10, 20);
			HorizontalOptions = LayoutOptions.Center;
			VerticalOptions = LayoutOptions.End;
			InputTransparent = true;
			AbsoluteLayout.SetLayoutBounds(this, new Rectangle(.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
			this.SetBinding(SelectedIndexProperty, nameof(CardsView.SelectedIndex));
			this.SetBinding(ItemsCountProperty, nameof(CardsView.ItemsCount));
		}

		public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

		public int ItemsCount { get => (int)GetValue(ItemsCountProperty); set => SetValue(ItemsCountProperty, value); }

		// Whether the CardsView it is put in becomes its binding context; when false the caller sets it.
		public bool UseParentAsBindingContext { get => (bool)GetValue(UseParentAsBindingContextProperty); set => SetValue(UseParentAsBindingContextProperty, value); }

		protected override void OnParentSet()
		{
			base.OnParentSet();
			if (UseParentAsBindingContext && Parent is CardsView cards)
				BindingContext = cards;
		}

		protected virtual View CreateIndicator(int index) => new BoxView
		{
			WidthRequest = 10,
			HeightRequest = 10,
			VerticalOptions = LayoutOptions.Center,
		};

		protected virtual void ApplySelectedStyle(View view, int index)
		{
			view.BackgroundColor = Color.White;
			view.Opacity = 1;
		}

		protected virtual void ApplyUnselectedStyle(View view, int index)
		{
			view.BackgroundColor = Color.White;
			view.Opacity = .4;
		}

		void Rebuild()
		{
			var count = ItemsCount < 0 ? 0 : ItemsCount;
			while (Children.Count > count)
				Children.RemoveAt(Children.Count - 1);
			while (Children.Count < count)
				Children.Add(CreateIndicator(Children.Count));
			Restyle();
		}

		void Restyle()
		{
			for (var i = 0; i < Children.Count; i++)
			{
				if (i == SelectedIndex)
					ApplySelectedStyle(Children[i], i);
				else
					ApplyUnselectedStyle(Children[i], i);
			}
		}
	}
}
