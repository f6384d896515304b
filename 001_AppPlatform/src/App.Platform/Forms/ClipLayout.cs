using Xamarin.Forms;

namespace App.Platform.Forms
{
	/// <summary>
	/// Clips a view to a rounded rectangle: the attached CornerRadius is the radius of its corners.
	/// Setting it on a layout also clips the layout's children to the layout's bounds.
	/// </summary>
	public static class ClipLayout
	{
		public static readonly BindableProperty CornerRadiusProperty =
			BindableProperty.CreateAttached("CornerRadius", typeof(double), typeof(ClipLayout), 0d,
				propertyChanged: OnCornerRadiusChanged);

		public static double GetCornerRadius(BindableObject view)
		{
			return (double)view.GetValue(CornerRadiusProperty);
		}

		public static void SetCornerRadius(BindableObject view, double value)
		{
			view.SetValue(CornerRadiusProperty, value);
		}

		static void OnCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is Layout layout && (double)newValue > 0)
			{
				layout.IsClippedToBounds = true;
			}
		}
	}
}
