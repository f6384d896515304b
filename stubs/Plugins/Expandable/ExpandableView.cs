// Stand-in for Expandable (Xamarin.Forms.Expandable): a primary view that, tapped, shows below it a secondary view built from
// its template, and hides it on the next tap.
using Xamarin.Forms;

namespace Expandable
{
	public class ExpandableView : StackLayout
	{
		public static readonly BindableProperty PrimaryViewProperty = BindableProperty.Create(nameof(PrimaryView), typeof(View), typeof(ExpandableView), null,
			propertyChanged: (b, o, n) => ((ExpandableView)b).OnPrimaryViewChanged((View)o, (View)n));
		public static readonly BindableProperty SecondaryViewTemplateProperty = BindableProperty.Create(nameof(SecondaryViewTemplate), typeof(DataTemplate), typeof(ExpandableView), null,
			propertyChanged: (b, o, n) => ((ExpandableView)b).OnSecondaryViewTemplateChanged());
		public static readonly BindableProperty SecondaryViewHeightRequestProperty = BindableProperty.Create(nameof(SecondaryViewHeightRequest), typeof(double), typeof(ExpandableView), -1d,
			propertyChanged: (b, o, n) => ((ExpandableView)b).ApplySecondaryHeight());
		public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpandableView), false, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((ExpandableView)b).OnIsExpandedChanged());

		readonly TapGestureRecognizer tap = new TapGestureRecognizer();

		public ExpandableView()
		{
			Spacing = 0;
			tap.Tapped += (sender, e) => IsExpanded = !IsExpanded;
		}

		public View PrimaryView { get => (View)GetValue(PrimaryViewProperty); set => SetValue(PrimaryViewProperty, value); }

		public DataTemplate SecondaryViewTemplate { get => (DataTemplate)GetValue(SecondaryViewTemplateProperty); set => SetValue(SecondaryViewTemplateProperty, value); }

		// The height the secondary view takes when shown; -1 lets it size itself.
		public double SecondaryViewHeightRequest { get => (double)GetValue(SecondaryViewHeightRequestProperty); set => SetValue(SecondaryViewHeightRequestProperty, value); }

		public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

		// The view built from the template, while it is shown.
		public View SecondaryView { get; private set; }

		void OnPrimaryViewChanged(View oldView, View newView)
		{
			if (oldView != null)
			{
				oldView.GestureRecognizers.Remove(tap);
				Children.Remove(oldView);
			}
			if (newView != null)
			{
				newView.GestureRecognizers.Add(tap);
				Children.Insert(0, newView);
			}
		}

		void OnSecondaryViewTemplateChanged()
		{
			if (!IsExpanded)
				return;
			HideSecondaryView();
			ShowSecondaryView();
		}

		void OnIsExpandedChanged()
		{
			if (IsExpanded)
				ShowSecondaryView();
			else
				HideSecondaryView();
		}

		/// <summary>
		/// The secondary view is added at once, with no expand animation, unlike the library's
		/// ExpandableView, which animates it open and closed.
		/// </summary>
		void ShowSecondaryView()
		{
			if (SecondaryView != null)
				return;
			var content = SecondaryViewTemplate?.CreateContent();
			SecondaryView = content as View ?? (content as ViewCell)?.View;
			if (SecondaryView == null)
				return;
			ApplySecondaryHeight();
			Children.Add(SecondaryView);
		}

		void HideSecondaryView()
		{
			if (SecondaryView == null)
				return;
			Children.Remove(SecondaryView);
			SecondaryView = null;
		}

		void ApplySecondaryHeight()
		{
			if (SecondaryView != null && SecondaryViewHeightRequest >= 0)
				SecondaryView.HeightRequest = SecondaryViewHeightRequest;
		}
	}
}
