using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A stack layout that, while <see cref="IsLoading"/>, hides its children and shows a running
	/// activity indicator instead; <see cref="WaitFor(Task)"/> keeps it loading while a task runs.
	/// </summary>
	public class LoadingStackLayout : StackLayout
	{
		public static readonly BindableProperty IsLoadingProperty =
			BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(LoadingStackLayout), false,
				propertyChanged: (bindable, oldValue, newValue) => ((LoadingStackLayout)bindable).ShowLoading((bool)newValue));

		protected readonly ActivityIndicator activityIndicator;
		protected readonly List<View> hiddenChildren = new List<View>();

		public LoadingStackLayout()
		{
			activityIndicator = new ActivityIndicator
			{
				StyleClass = new[] { "LoadingStackLayoutActivityIndicator" },
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
		}

		public bool IsLoading
		{
			get { return (bool)GetValue(IsLoadingProperty); }
			set { SetValue(IsLoadingProperty, value); }
		}

		/// <summary>Shows the layout loading until <paramref name="task"/> ends, and awaits it.</summary>
		public async Task WaitFor(Task task)
		{
			SetLoading(true);

			try
			{
				await task;
			}
			finally
			{
				SetLoading(false);
			}
		}

		/// <summary>Shows the layout loading until <paramref name="task"/> ends, and returns its result.</summary>
		public async Task<T> WaitFor<T>(Task<T> task)
		{
			SetLoading(true);

			try
			{
				return await task;
			}
			finally
			{
				SetLoading(false);
			}
		}

		protected void SetLoading(bool loading)
		{
			if (Device.IsInvokeRequired)
			{
				Device.BeginInvokeOnMainThread(() => IsLoading = loading);
			}
			else
			{
				IsLoading = loading;
			}
		}

		protected void ShowLoading(bool loading)
		{
			if (loading)
			{
				foreach (var child in Children.Where(child => child != activityIndicator && child.IsVisible).ToList())
				{
					hiddenChildren.Add(child);
					child.IsVisible = false;
				}

				if (!Children.Contains(activityIndicator))
				{
					Children.Add(activityIndicator);
				}

				activityIndicator.IsVisible = true;
				activityIndicator.IsRunning = true;
			}
			else
			{
				activityIndicator.IsRunning = false;
				Children.Remove(activityIndicator);

				foreach (var child in hiddenChildren)
				{
					if (Children.Contains(child))
					{
						child.IsVisible = true;
					}
				}

				hiddenChildren.Clear();
			}
		}
	}
}
