// Stand-in for Xamarin.Forms: the Color value type and its string converter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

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
			// A value containing a digit that is not hex gives Default here; Xamarin.Forms'
			// FromHex reads such a digit as 0 instead.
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

		/// <summary>
		/// Only these named colours are static fields in this stub. Xamarin.Forms' Color has a
		/// field for every web colour name; here the rest can be reached only by name, through
		/// TryFromName.
		/// </summary>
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
		/// <summary>
		/// Accent is a fixed colour here, while Xamarin.Forms sets it from the platform when Forms
		/// starts.
		/// </summary>
		public static readonly Color Accent = FromRgba(51, 153, 255, 255);

		// Every named colour of Xamarin.Forms (the web's colour names), as they are written in XAML.
		static Dictionary<string, Color> s_named;

		internal static bool TryFromName(string name, out Color color)
		{
			if (s_named == null)
			{
				var named = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase) { ["Transparent"] = Transparent, ["Accent"] = Accent };
				foreach (var entry in NamedColors.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var parts = entry.Split('=');
					named[parts[0]] = FromHex(parts[1]);
				}
				s_named = named;
			}
			return s_named.TryGetValue(name, out color);
		}

		const string NamedColors =
			"AliceBlue=F0F8FF AntiqueWhite=FAEBD7 Aqua=00FFFF Aquamarine=7FFFD4 Azure=F0FFFF Beige=F5F5DC Bisque=FFE4C4 Black=000000 " +
			"BlanchedAlmond=FFEBCD Blue=0000FF BlueViolet=8A2BE2 Brown=A52A2A BurlyWood=DEB887 CadetBlue=5F9EA0 Chartreuse=7FFF00 Chocolate=D2691E " +
			"Coral=FF7F50 CornflowerBlue=6495ED Cornsilk=FFF8DC Crimson=DC143C Cyan=00FFFF DarkBlue=00008B DarkCyan=008B8B DarkGoldenrod=B8860B " +
			"DarkGray=A9A9A9 DarkGreen=006400 DarkKhaki=BDB76B DarkMagenta=8B008B DarkOliveGreen=556B2F DarkOrange=FF8C00 DarkOrchid=9932CC " +
			"DarkRed=8B0000 DarkSalmon=E9967A DarkSeaGreen=8FBC8F DarkSlateBlue=483D8B DarkSlateGray=2F4F4F DarkTurquoise=00CED1 DarkViolet=9400D3 " +
			"DeepPink=FF1493 DeepSkyBlue=00BFFF DimGray=696969 DodgerBlue=1E90FF Firebrick=B22222 FloralWhite=FFFAF0 ForestGreen=228B22 Fuchsia=FF00FF " +
			"Gainsboro=DCDCDC GhostWhite=F8F8FF Gold=FFD700 Goldenrod=DAA520 Gray=808080 Green=008000 GreenYellow=ADFF2F Honeydew=F0FFF0 HotPink=FF69B4 " +
			"IndianRed=CD5C5C Indigo=4B0082 Ivory=FFFFF0 Khaki=F0E68C Lavender=E6E6FA LavenderBlush=FFF0F5 LawnGreen=7CFC00 LemonChiffon=FFFACD " +
			"LightBlue=ADD8E6 LightCoral=F08080 LightCyan=E0FFFF LightGoldenrodYellow=FAFAD2 LightGray=D3D3D3 LightGreen=90EE90 LightPink=FFB6C1 " +
			"LightSalmon=FFA07A LightSeaGreen=20B2AA LightSkyBlue=87CEFA LightSlateGray=778899 LightSteelBlue=B0C4DE LightYellow=FFFFE0 Lime=00FF00 " +
			"LimeGreen=32CD32 Linen=FAF0E6 Magenta=FF00FF Maroon=800000 MediumAquamarine=66CDAA MediumBlue=0000CD MediumOrchid=BA55D3 MediumPurple=9370DB " +
			"MediumSeaGreen=3CB371 MediumSlateBlue=7B68EE MediumSpringGreen=00FA9A MediumTurquoise=48D1CC MediumVioletRed=C71585 MidnightBlue=191970 " +
			"MintCream=F5FFFA MistyRose=FFE4E1 Moccasin=FFE4B5 NavajoWhite=FFDEAD Navy=000080 OldLace=FDF5E6 Olive=808000 OliveDrab=6B8E23 Orange=FFA500 " +
			"OrangeRed=FF4500 Orchid=DA70D6 PaleGoldenrod=EEE8AA PaleGreen=98FB98 PaleTurquoise=AFEEEE PaleVioletRed=DB7093 PapayaWhip=FFEFD5 " +
			"PeachPuff=FFDAB9 Peru=CD853F Pink=FFC0CB Plum=DDA0DD PowderBlue=B0E0E6 Purple=800080 Red=FF0000 RosyBrown=BC8F8F RoyalBlue=4169E1 " +
			"SaddleBrown=8B4513 Salmon=FA8072 SandyBrown=F4A460 SeaGreen=2E8B57 SeaShell=FFF5EE Sienna=A0522D Silver=C0C0C0 SkyBlue=87CEEB " +
			"SlateBlue=6A5ACD SlateGray=708090 Snow=FFFAFA SpringGreen=00FF7F SteelBlue=4682B4 Tan=D2B48C Teal=008080 Thistle=D8BFD8 Tomato=FF6347 " +
			"Turquoise=40E0D0 Violet=EE82EE Wheat=F5DEB3 White=FFFFFF WhiteSmoke=F5F5F5 Yellow=FFFF00 YellowGreen=9ACD32 ";
	}

	public class ColorTypeConverter : TypeConverter
	{
		/// <summary>
		/// Only #hex, Default and colour names (with or without a Color. prefix) are read here.
		/// Xamarin.Forms also reads rgb(), rgba(), hsl() and hsla(), which throw in this stub. For
		/// a # value, Xamarin.Forms returns whatever FromHex gives, while this stub throws when
		/// that result is Default.
		/// </summary>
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
					if (Color.TryFromName(name, out var named))
						return named;
				}
			}
			throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(Color)}");
		}
	}
}
