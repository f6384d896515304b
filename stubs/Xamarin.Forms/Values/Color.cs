// Stand-in for Xamarin.Forms: the Color value type and its string converter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
	[TypeConverter(typeof(ColorTypeConverter))]
	public struct Color : IEquatable<Color>
	{
		readonly bool isDefault;

		public Color(double r, double g, double b, double a)
		{
			R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a);
			isDefault = false;
		}

		public Color(double r, double g, double b) : this(r, g, b, 1) { }

		public Color(double value) : this(value, value, value, 1) { }

		Color(bool isDefault)
		{
			R = G = B = A = -1;
			this.isDefault = isDefault;
		}

		public double R { get; }
		public double G { get; }
		public double B { get; }
		public double A { get; }
		public bool IsDefault => isDefault;

		public static Color Default => new Color(true);

		public double Luminosity
		{
			get { ToHsl(out _, out _, out var l); return l; }
		}

		public double Hue
		{
			get { ToHsl(out var h, out _, out _); return h; }
		}

		public double Saturation
		{
			get { ToHsl(out _, out var s, out _); return s; }
		}

		public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);

		public Color WithLuminosity(double luminosity) => FromHsla(Hue, Saturation, luminosity, A);

		public Color AddLuminosity(double delta) => FromHsla(Hue, Saturation, Luminosity + delta, A);

		public string ToHex()
		{
			int c(double v) => (int)Math.Round(v * 255);
			return $"#{c(A):X2}{c(R):X2}{c(G):X2}{c(B):X2}";
		}

		public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
		public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
		public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
		public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);
		public static Color FromUint(uint argb) => FromRgba((int)((argb >> 16) & 0xff), (int)((argb >> 8) & 0xff), (int)(argb & 0xff), (int)(argb >> 24));

		public static Color FromHex(string hex)
		{
			if (hex == null || hex.Length < 3)
				return Default;
			var digits = hex.TrimStart('#');
			if (!digits.All(Uri.IsHexDigit))
				return Default;
			int p(string s) => int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int d(char ch) => p(new string(ch, 2));
			switch (digits.Length)
			{
				case 3: return FromRgb(d(digits[0]), d(digits[1]), d(digits[2]));
				case 4: return FromRgba(d(digits[1]), d(digits[2]), d(digits[3]), d(digits[0]));
				case 6: return FromRgb(p(digits.Substring(0, 2)), p(digits.Substring(2, 2)), p(digits.Substring(4, 2)));
				case 8: return FromRgba(p(digits.Substring(2, 2)), p(digits.Substring(4, 2)), p(digits.Substring(6, 2)), p(digits.Substring(0, 2)));
				default: return Default;
			}
		}

		public static Color FromHsla(double h, double s, double l, double a = 1)
		{
			h = Clamp(h); s = Clamp(s); l = Clamp(l);
			if (s == 0)
				return new Color(l, l, l, a);
			double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
			double f(double t)
			{
				if (t < 0) t += 1;
				if (t > 1) t -= 1;
				if (t < 1 / 6.0) return p + (q - p) * 6 * t;
				if (t < 0.5) return q;
				if (t < 2 / 3.0) return p + (q - p) * (2 / 3.0 - t) * 6;
				return p;
			}
			return new Color(f(h + 1 / 3.0), f(h), f(h - 1 / 3.0), a);
		}

		void ToHsl(out double h, out double s, out double l)
		{
			double max = Math.Max(R, Math.Max(G, B)), min = Math.Min(R, Math.Min(G, B));
			l = (max + min) / 2;
			if (max == min) { h = s = 0; return; }
			var delta = max - min;
			s = l > 0.5 ? delta / (2 - max - min) : delta / (max + min);
			if (max == R) h = (G - B) / delta + (G < B ? 6 : 0);
			else if (max == G) h = (B - R) / delta + 2;
			else h = (R - G) / delta + 4;
			h /= 6;
		}

		static double Clamp(double v) => Math.Min(1, Math.Max(0, v));

		public bool Equals(Color other) => isDefault == other.isDefault && R == other.R && G == other.G && B == other.B && A == other.A;
		public override bool Equals(object obj) => obj is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(R, G, B, A, isDefault);
		public static bool operator ==(Color a, Color b) => a.Equals(b);
		public static bool operator !=(Color a, Color b) => !a.Equals(b);
		public override string ToString() => isDefault ? "Default" : $"[Color: A={A}, R={R}, G={G}, B={B}]";

		public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
		public static readonly Color Black = FromRgb(0, 0, 0);
		public static readonly Color White = FromRgb(255, 255, 255);
		public static readonly Color Gray = FromRgb(128, 128, 128);
		public static readonly Color LightGray = FromRgb(211, 211, 211);
		public static readonly Color DarkGray = FromRgb(169, 169, 169);
		public static readonly Color Silver = FromRgb(192, 192, 192);
		public static readonly Color Red = FromRgb(255, 0, 0);
		public static readonly Color Green = FromRgb(0, 128, 0);
		public static readonly Color Blue = FromRgb(0, 0, 255);
		public static readonly Color Yellow = FromRgb(255, 255, 0);
		public static readonly Color Orange = FromRgb(255, 165, 0);
		public static readonly Color Purple = FromRgb(128, 0, 128);
		public static readonly Color Pink = FromRgb(255, 192, 203);
		public static readonly Color Accent = FromRgba(51, 153, 255, 255);
	}

	public class ColorTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			value = value?.Trim();
			if (!string.IsNullOrEmpty(value))
			{
				if (value.StartsWith("#", StringComparison.Ordinal))
				{
					var color = Color.FromHex(value);
					if (!color.IsDefault)
						return color;
				}
				else
				{
					var name = value.StartsWith("Color.", StringComparison.Ordinal) ? value.Substring(6) : value;
					if (name.Equals("Default", StringComparison.OrdinalIgnoreCase))
						return Color.Default;
					var field = typeof(Color).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
					if (field != null && field.FieldType == typeof(Color))
						return (Color)field.GetValue(null);
				}
			}
			throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(Color)}");
		}
	}
}
