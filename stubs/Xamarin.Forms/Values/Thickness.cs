// Stand-in for Xamarin.Forms: the Thickness value type and its string converter.
using System;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms
{
	[TypeConverter(typeof(ThicknessTypeConverter))]
	public struct Thickness : IEquatable<Thickness>
	{
		public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }

		public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

		public Thickness(double left, double top, double right, double bottom)
		{
			Left = left; Top = top; Right = right; Bottom = bottom;
		}

		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
		public double HorizontalThickness => Left + Right;
		public double VerticalThickness => Top + Bottom;
		public bool IsDefault => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;

		public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
		public static implicit operator Thickness(Size size) => new Thickness(size.Width, size.Height);

		public bool Equals(Thickness other) => Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
		public override bool Equals(object obj) => obj is Thickness t && Equals(t);
		public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
		public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
		public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
		public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
	}

	public class ThicknessTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var parts = (value ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var numbers = new double[parts.Length];
			for (var i = 0; i < parts.Length; i++)
				if (!double.TryParse(parts[i], NumberStyles.Number, CultureInfo.InvariantCulture, out numbers[i]))
					numbers = null;
			switch (numbers?.Length)
			{
				case 1: return new Thickness(numbers[0]);
				case 2: return new Thickness(numbers[0], numbers[1]);
				case 4: return new Thickness(numbers[0], numbers[1], numbers[2], numbers[3]);
			}
			throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(Thickness)}");
		}
	}
}
