// Stand-in for Xamarin.Forms: Point, Size, Rectangle and SizeRequest.
using System;

namespace Xamarin.Forms
{
	public struct Point : IEquatable<Point>
	{
		public Point(double x, double y) { X = x; Y = y; }
		public double X { get; set; }
		public double Y { get; set; }
		public static Point Zero => new Point();
		public double Distance(Point other) => Math.Sqrt(Math.Pow(X - other.X, 2) + Math.Pow(Y - other.Y, 2));
		public Point Offset(double dx, double dy) => new Point(X + dx, Y + dy);
		public bool Equals(Point other) => X == other.X && Y == other.Y;
		public override bool Equals(object obj) => obj is Point p && Equals(p);
		public override int GetHashCode() => HashCode.Combine(X, Y);
		public static bool operator ==(Point a, Point b) => a.Equals(b);
		public static bool operator !=(Point a, Point b) => !a.Equals(b);
	}

	public struct Size : IEquatable<Size>
	{
		public Size(double width, double height) { Width = width; Height = height; }
		public double Width { get; set; }
		public double Height { get; set; }
		public bool IsZero => Width == 0 && Height == 0;
		public static readonly Size Zero = new Size();
		public static Size operator +(Size a, Size b) => new Size(a.Width + b.Width, a.Height + b.Height);
		public static Size operator -(Size a, Size b) => new Size(a.Width - b.Width, a.Height - b.Height);
		public static Size operator *(Size a, double value) => new Size(a.Width * value, a.Height * value);
		public bool Equals(Size other) => Width == other.Width && Height == other.Height;
		public override bool Equals(object obj) => obj is Size s && Equals(s);
		public override int GetHashCode() => HashCode.Combine(Width, Height);
		public static bool operator ==(Size a, Size b) => a.Equals(b);
		public static bool operator !=(Size a, Size b) => !a.Equals(b);
		public override string ToString() => $"{{Width={Width} Height={Height}}}";
	}

	public struct Rectangle : IEquatable<Rectangle>
	{
		public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
		public Rectangle(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }
		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		public double Left => X;
		public double Top => Y;
		public double Right => X + Width;
		public double Bottom => Y + Height;
		public Point Location => new Point(X, Y);
		public Size Size => new Size(Width, Height);
		public Point Center => new Point(X + Width / 2, Y + Height / 2);
		public static readonly Rectangle Zero = new Rectangle();
		/// <summary>
		/// A point on the right or bottom edge is outside here, unlike Xamarin.Forms, whose
		/// Contains counts both edges as inside.
		/// </summary>
		public bool Contains(Point point) => point.X >= Left && point.X < Right && point.Y >= Top && point.Y < Bottom;
		public bool Contains(double x, double y) => Contains(new Point(x, y));
		public Rectangle Inflate(double width, double height) => new Rectangle(X - width, Y - height, Width + 2 * width, Height + 2 * height);
		public Rectangle Offset(double dx, double dy) => new Rectangle(X + dx, Y + dy, Width, Height);
		public bool Equals(Rectangle other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
		public override bool Equals(object obj) => obj is Rectangle r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
		public static bool operator ==(Rectangle a, Rectangle b) => a.Equals(b);
		public static bool operator !=(Rectangle a, Rectangle b) => !a.Equals(b);
	}

	public struct SizeRequest
	{
		public SizeRequest(Size request, Size minimum) { Request = request; Minimum = minimum; }
		public SizeRequest(Size request) : this(request, request) { }
		public Size Request { get; set; }
		public Size Minimum { get; set; }
	}
}
