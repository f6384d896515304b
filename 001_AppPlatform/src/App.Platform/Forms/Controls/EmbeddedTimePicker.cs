using System;
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A time picker shown inline in the page (wheels), kept between <see cref="MinimumTime"/> and
	/// <see cref="MaximumTime"/>; <see cref="MinuteInterval"/> is the step of its minute wheel.
	/// </summary>
	public class EmbeddedTimePicker : TimePicker
	{
		public static readonly BindableProperty MinimumTimeProperty =
			BindableProperty.Create(nameof(MinimumTime), typeof(TimeSpan), typeof(EmbeddedTimePicker), TimeSpan.Zero,
				propertyChanged: (bindable, oldValue, newValue) => ((EmbeddedTimePicker)bindable).KeepTimeInRange());

		public static readonly BindableProperty MaximumTimeProperty =
			BindableProperty.Create(nameof(MaximumTime), typeof(TimeSpan), typeof(EmbeddedTimePicker), new TimeSpan(23, 59, 59),
				propertyChanged: (bindable, oldValue, newValue) => ((EmbeddedTimePicker)bindable).KeepTimeInRange());

		public static readonly BindableProperty MinuteIntervalProperty =
			BindableProperty.Create(nameof(MinuteInterval), typeof(int), typeof(EmbeddedTimePicker), 1,
				coerceValue: (bindable, value) => Math.Max(1, (int)value));

		/// <summary>Raised when the platform must push the time its wheels show into <see cref="TimePicker.Time"/>.</summary>
		public event EventHandler TimeUpdateRequested;

		public EmbeddedTimePicker()
		{
			PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName == TimeProperty.PropertyName)
				{
					KeepTimeInRange();
				}
			};
		}

		public TimeSpan MinimumTime
		{
			get { return (TimeSpan)GetValue(MinimumTimeProperty); }
			set { SetValue(MinimumTimeProperty, value); }
		}

		public TimeSpan MaximumTime
		{
			get { return (TimeSpan)GetValue(MaximumTimeProperty); }
			set { SetValue(MaximumTimeProperty, value); }
		}

		public int MinuteInterval
		{
			get { return (int)GetValue(MinuteIntervalProperty); }
			set { SetValue(MinuteIntervalProperty, value); }
		}

		/// <summary>
		/// Makes sure <see cref="TimePicker.Time"/> holds what the wheels show: Android reports a turned
		/// wheel only once it stops, so this is called before reading the time.
		/// </summary>
		public void AndroidForceTimeUpdate()
		{
			TimeUpdateRequested?.Invoke(this, EventArgs.Empty);
			KeepTimeInRange();
		}

		protected void KeepTimeInRange()
		{
			if (MinimumTime > MaximumTime)
			{
				return;
			}

			if (Time < MinimumTime)
			{
				Time = MinimumTime;
			}
			else if (Time > MaximumTime)
			{
				Time = MaximumTime;
			}
		}
	}
}
