using Xamarin.Forms;

namespace Member.Base
{
	/// <summary>Small helpers for building views in one expression.</summary>
	public static class FluentExtensions
	{
		/// <summary>Adds <paramref name="children"/> to <paramref name="layout"/> in order and returns the layout.</summary>
		public static TLayout WithChildren<TLayout>(this TLayout layout, params View[] children) where TLayout : Layout<View>
		{
			foreach (var child in children)
			{
				if (child != null)
				{
					layout.Children.Add(child);
				}
			}

			return layout;
		}

		/// <summary>Hands <paramref name="value"/> out through <paramref name="variable"/> as well as returning it, to keep a view built inside an initializer.</summary>
		public static T Assign<T>(this T value, out T variable)
		{
			variable = value;

			return value;
		}

		public static bool Not(this bool value)
		{
			return !value;
		}
	}
}
