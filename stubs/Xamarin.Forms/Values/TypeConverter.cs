// Stand-in for Xamarin.Forms: TypeConverter, Easing, NamedSize and the plain enums.
using System;

namespace Xamarin.Forms
{
	public abstract class TypeConverter
	{
		public virtual bool CanConvertFrom(Type sourceType) => sourceType == typeof(string);

		public virtual object ConvertFrom(object o) => ConvertFromInvariantString(o?.ToString());

		public virtual object ConvertFromInvariantString(string value) => throw new NotSupportedException();
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TypeConverterAttribute : Attribute
	{
		public TypeConverterAttribute(Type type) { ConverterTypeName = type.AssemblyQualifiedName; }
		public TypeConverterAttribute(string typeName) { ConverterTypeName = typeName; }
		public string ConverterTypeName { get; }
	}

	/// <summary>
	/// Xamarin.Forms' Easing also defines BounceIn and BounceOut, which this stub lacks.
	/// </summary>
	public class Easing
	{
		readonly Func<double, double> easingFunc;

		public Easing(Func<double, double> easingFunc)
		{
			this.easingFunc = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc));
		}

		public double Ease(double v) => easingFunc(v);

		public static implicit operator Easing(Func<double, double> func) => func == null ? null : new Easing(func);

		public static readonly Easing Linear = new Easing(x => x);
		public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5));
		public static readonly Easing SinIn = new Easing(x => 1.0 - Math.Cos(x * Math.PI * 0.5));
		public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2.0 + 0.5);
		public static readonly Easing CubicIn = new Easing(x => x * x * x);
		public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1.0, 3.0) + 1.0);
		public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? Math.Pow(x * 2.0, 3.0) / 2.0 : (Math.Pow((x - 1) * 2.0, 3.0) + 2.0) / 2.0);
		public static readonly Easing SpringIn = new Easing(x => x * x * (2.70158 * x - 1.70158));
		public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * (2.70158 * (x - 1) + 1.70158) + 1);
	}

	public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

	[Flags]
	public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

	public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }

	public enum TextAlignment { Start, Center, End }

	public enum Aspect { AspectFit, AspectFill, Fill }

	public enum StackOrientation { Vertical, Horizontal }

	public enum SeparatorVisibility { Default, None }

	public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

	public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
}
