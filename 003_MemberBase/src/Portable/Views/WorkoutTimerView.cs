/*
 * Draws a circular workout timer with SkiaSharp. It paints a white disc, a ring of twelve segments
 * split into elapsed and remaining colours at the progress angle, the elapsed time in large text
 * and a remaining-time line below. Callers push state through Update, which formats the values and
 * requests a repaint, and OnPaintSurface draws only from those stored fields. The view sizes
 * itself to a square once, on its first valid layout pass. FontNameLine1 and FontNameLine2 name
 * the embedded font resources loaded on each paint.
 */
using System;

using App.Platform;
using App.Platform.Forms;
using App.Platform.Ioc;

using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

using Color = Xamarin.Forms.Color;

namespace Member.Base.Views
{
    public class WorkoutTimerView : SKCanvasView
    {
        private bool _inited;
        private float _progress;
        private string _time;
        private string _timeRemaining;

        public WorkoutTimerView()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.End;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Runs once; -1 means a size is not set yet. Example: width 400 gives a 300 square,
            // while width 320 gives 220, which is raised to the 240 minimum and centred
            // vertically. Later size changes are ignored.
            if (!_inited && width > -1 && height > -1)
            {
                _inited = true;

                var size = width - 100;
                if (size <= 240)
                {
                    size = 240;
                    VerticalOptions = LayoutOptions.Center;
                }

                HeightRequest = size;
                WidthRequest = size;
                HorizontalOptions = LayoutOptions.Center;
            }
        }

        /// <summary>
        /// p is a fraction of the full circle, from 0 to 1. Both times keep only minutes and
        /// seconds: 95 gives 01:35 and 3700 gives 01:40. pattern must contain {0} for the remaining
        /// time.
        /// </summary>
        public void Update(float p, long seconds, long remaining, string pattern)
        {
            _progress = p;
            _time = new DateTime(TimeSpan.FromSeconds(seconds).Ticks).ToString("mm:ss");
            _timeRemaining = string.Format(pattern, new DateTime(TimeSpan.FromSeconds(remaining).Ticks).ToString("mm:ss"));
            InvalidateSurface();
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
        {
            base.OnPaintSurface(args);

            var info = args.Info;
            var canvas = args.Surface.Canvas;
            canvas.Clear();

            var color1 = App.Platform.Forms.Application.Instance.GetResource<Color>("ColorsBrasaliaLightGrayD8").ToSKColor();
            var color2 = App.Platform.Forms.Application.Instance.GetResource<Color>("ColorsBrasaliaGray32").ToSKColor();

            using (var paint = new SKPaint
            {
                Color = SKColors.White,
                Style = SKPaintStyle.Fill,
                IsAntialias = true,
            })
            {
                canvas.DrawCircle(info.Rect.MidX, info.Rect.MidY, info.Width * 0.5f, paint);
            }

            // An inset of three quarters of the stroke keeps the ring inside the square.
            var strokeWidth = info.Width * 0.04f;
            var inset = strokeWidth * 0.75f;

            var basePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = color2,
                StrokeWidth = strokeWidth,
                IsAntialias = true,
            };

            var progressPaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = color1,
                StrokeWidth = strokeWidth,
                IsAntialias = true,
            };

            var path = new SKPath();
            var oval = new SKRect(inset, inset, info.Width - inset, info.Height - inset);
            // Angles are degrees clockwise from 3 o'clock, so -90 is the top; p of 0.5 gives 90.
            var progress = -90 + (360 * _progress);

            // Twelve 30-degree slots, each drawn as a 27-degree arc with 1.5 degrees trimmed at
            // each end. Arcs before the progress point gather in path and are drawn in color2; the
            // slot holding the point is split, and it and the later slots go in color1. Trace for
            // p 0.5: slot 6 starts at 90 and middle is 91.5, so slots 0 to 5 are color2 and the
            // rest color1. The last-slot test splits slot 11 when progress is exactly 270, so p 1
            // paints the whole ring in color2.
            var count = 12;
            for (var i = 0; i < count; i++)
            {
                var angle = 360f / count;
                var gap = 1.5f;
                var start = -90 + i * angle;
                if (start <= progress && (start + angle > progress || i == count - 1))
                {
                    var middle = start + gap + (((progress - start) / angle) * (angle - 2 * gap));
                    path.AddArc(oval, start + gap, middle - start - gap);
                    canvas.DrawPath(path, basePaint);
                    path = new SKPath();
                    path.AddArc(oval, middle, start + angle - gap - middle);
                }
                else
                    path.AddArc(oval, start + gap, angle - 2 * gap);
            }

            canvas.DrawPath(path, progressPaint);


            if (!String.IsNullOrEmpty(_time))
            {
                using (var fontStream = ResourceHelper.LoadStreamFromResource(FontNameLine1))
                {
                    basePaint.Typeface = SKTypeface.FromStream(fontStream);
                    basePaint.IsStroke = false;
                    basePaint.Style = SKPaintStyle.Fill;
                    basePaint.TextAlign = SKTextAlign.Center;
                    var x = basePaint.MeasureText(_time);
                    // Sizes the text to span 75% of the width by measuring it at the current size
                    // and scaling by target over measured width. Subtracting bounds.MidY centres
                    // it vertically.
                    basePaint.TextSize = (info.Width * 0.75f) * basePaint.TextSize / x;
                    var bounds = new SKRect();
                    basePaint.MeasureText(_time, ref bounds);
                    var xText = info.Width / 2;
                    var yText = info.Height / 2 - bounds.MidY;
                    canvas.DrawText(_time, xText, yText, basePaint);
                }
            }

            if (!String.IsNullOrEmpty(_timeRemaining))
            {
                // Reuses basePaint, so centre alignment and fill style come from the block above
                // when that block ran. This line spans 60% of the width and is centred at 70% of
                // the height.
                using (var fontStream = ResourceHelper.LoadStreamFromResource(FontNameLine2))
                {
                    basePaint.Typeface = SKTypeface.FromStream(fontStream);
                    var x = basePaint.MeasureText(_timeRemaining);
                    basePaint.TextSize = (info.Width * 0.6f) * basePaint.TextSize / x;
                    var bounds = new SKRect();
                    basePaint.MeasureText(_timeRemaining, ref bounds);
                    var xText = info.Width / 2;
                    var yText = info.Height * 0.7f - bounds.MidY;
                    canvas.DrawText(_timeRemaining, xText, yText, basePaint);
                }
            }
        }

        public string FontNameLine1 { get; set; }
        public string FontNameLine2 { get; set; }
    }
}
