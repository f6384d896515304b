// Stand-in for Xamarin.Forms: LayoutOptions, GridLength and their string converters.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
	public enum LayoutAlignment { Start, Center, End, Fill }

	[TypeConverter(typeof(LayoutOptionsConverter))]
	public struct LayoutOptions : IEquatable<LayoutOptions>
	{
		/// <summary>
		/// An alignment outside the four defined values is kept here, unlike Xamarin.Forms, which
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public LayoutOptions(LayoutAlignment alignment, bool expands)
		{
			Alignment = alignment;
			Expands = expands;
		}

		public LayoutAlignment Alignment { get; set; }
		public bool Expands { get; set; }

		public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
		public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
		public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
		public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
		public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
		public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
		public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
		public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

		public bool Equals(LayoutOptions other) => Alignment == other.Alignment && Expands == other.Expands;
		public override bool Equals(object obj) => obj is LayoutOptions o && Equals(o);
		public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
		public static bool operator ==(LayoutOptions a, LayoutOptions b) => a.Equals(b);
		public static bool operator !=(LayoutOptions a, LayoutOptions b) => !a.Equals(b);
		public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
	}

	public class LayoutOptionsConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var name = (value ?? "").Trim();
			if (name.StartsWith("LayoutOptions.", StringComparison.Ordinal))
				name = name.Substring("LayoutOptions.".Length);
			var field = typeof(LayoutOptions).GetField(name);
			if (field != null && field.IsStatic)
				return (LayoutOptions)field.GetValue(null);
			throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(LayoutOptions)}");
		}
	}

	public enum GridUnitType { Absolute, Star, Auto }

	[TypeConverter(typeof(GridLengthTypeConverter))]
	public struct GridLength : IEquatable<GridLength>
	{
		public GridLength(double value) : this(value, GridUnitType.Absolute) { }

		public GridLength(double value, GridUnitType type)
		{
			if (value < 0 || double.IsNaN(value))
				throw new ArgumentException("value is less than 0 or is not a number", nameof(value));
			Value = value;
			GridUnitType = type;
		}

		public double Value { get; }
		public GridUnitType GridUnitType { get; }
		public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
		public bool IsAuto => GridUnitType == GridUnitType.Auto;
		public bool IsStar => GridUnitType == GridUnitType.Star;

		public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
		public static GridLength Star => new GridLength(1, GridUnitType.Star);

		public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);

		public bool Equals(GridLength other) => Value == other.Value && GridUnitType == other.GridUnitType;
		public override bool Equals(object obj) => obj is GridLength g && Equals(g);
		public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
		public override string ToString() => $"{Value}.{GridUnitType}";
	}

	public class GridLengthTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			value = (value ?? "").Trim();
			if (value.Equals("auto", StringComparison.OrdinalIgnoreCase))
				return GridLength.Auto;
			if (value == "*")
				return GridLength.Star;
			if (value.EndsWith("*", StringComparison.Ordinal) && double.TryParse(value.TrimEnd('*'), NumberStyles.Number, CultureInfo.InvariantCulture, out var stars))
				return new GridLength(stars, GridUnitType.Star);
			if (double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var length))
				return new GridLength(length);
			throw new FormatException($"Cannot convert \"{value}\" into {typeof(GridLength)}");
		}
	}
}
