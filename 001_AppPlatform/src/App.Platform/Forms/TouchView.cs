using System;
using Xamarin.Forms;

namespace App.Platform.Forms
{
	/// <summary>
	/// A transparent view laid over content that reports taps and swipes on it.
	/// The platform reports touches through <see cref="SendClicked"/>, <see cref="SendSwiped"/> and
	/// <see cref="SendLongPressed"/>; taps recognised by Forms itself are reported as clicks.
	/// </summary>
	public class TouchView : View
	{
		public static readonly BindableProperty IsLongPressableProperty =
			BindableProperty.Create(nameof(IsLongPressable), typeof(bool), typeof(TouchView), false);

		public static readonly BindableProperty LockParentScrollProperty =
			BindableProperty.Create(nameof(LockParentScroll), typeof(bool), typeof(TouchView), false);

		public event Action Clicked;
		public event Action Swiped;

		public TouchView()
		{
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;

			GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(SendClicked)
			});
		}

		/// <summary>A long press counts as a swipe (reveals the actions behind the content).</summary>
		public bool IsLongPressable
		{
			get { return (bool)GetValue(IsLongPressableProperty); }
			set { SetValue(IsLongPressableProperty, value); }
		}

		/// <summary>While the finger is down, the scroll view holding this view must not scroll.</summary>
		public bool LockParentScroll
		{
			get { return (bool)GetValue(LockParentScrollProperty); }
			set { SetValue(LockParentScrollProperty, value); }
		}

		public void SendClicked()
		{
			if (IsEnabled)
			{
				Clicked?.Invoke();
			}
		}

		public void SendSwiped()
		{
			if (IsEnabled)
			{
				Swiped?.Invoke();
			}
		}

		public void SendLongPressed()
		{
			if (IsLongPressable)
			{
				SendSwiped();
			}
		}
	}
}
