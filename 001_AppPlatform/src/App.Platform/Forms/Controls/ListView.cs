using System;
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// The app's list view: cells can reveal an action view for their model (swipe) built by
	/// <see cref="ActionViewForModel"/>; tapping it raises <see cref="ActionViewTapped"/>.
	/// </summary>
	public class ListView : Xamarin.Forms.ListView
	{
		public static readonly BindableProperty PaddingProperty =
			BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ListView), default(Thickness));

		public static readonly BindableProperty TintColorProperty =
			BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(ListView), Color.Default);

		public static readonly BindableProperty GroupHeaderHeightProperty =
			BindableProperty.Create(nameof(GroupHeaderHeight), typeof(int), typeof(ListView), -1);

		/// <summary>Raised with the cell's model when the action view shown for it is tapped.</summary>
		public event Action<object> ActionViewTapped;

		public ListView()
		{
		}

		public ListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
		{
		}

		/// <summary>Builds the view of actions a cell reveals for its model.</summary>
		public Func<object, View> ActionViewForModel { get; set; }

		public Thickness Padding
		{
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}

		/// <summary>The colour of the list's accents (section index, selection).</summary>
		public Color TintColor
		{
			get { return (Color)GetValue(TintColorProperty); }
			set { SetValue(TintColorProperty, value); }
		}

		/// <summary>The height of group headers; -1 lets them size themselves.</summary>
		public int GroupHeaderHeight
		{
			get { return (int)GetValue(GroupHeaderHeightProperty); }
			set { SetValue(GroupHeaderHeightProperty, value); }
		}

		public void TriggerActionViewTapped(object model)
		{
			ActionViewTapped?.Invoke(model);
		}
	}
}
