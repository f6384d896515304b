// Stand-in for SkiaSharp.Extended.Svg: hands the SVG to the Svg.Skia package, which draws it into a picture.
using System.IO;

namespace SkiaSharp.Extended.Svg
{
	public class SKSvg
	{
		readonly global::Svg.Skia.SKSvg svg = new global::Svg.Skia.SKSvg();

		public SKPicture Picture { get; private set; }

		public SKSize CanvasSize => Picture?.CullRect.Size ?? SKSize.Empty;

		public SKRect ViewBox => Picture?.CullRect ?? SKRect.Empty;

		public SKPicture Load(Stream stream) => Picture = svg.Load(stream);
	}
}
