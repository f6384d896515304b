/*
 * Extends the Forms Entry renderer with vertical centering, density-scaled padding, a drawn border
 * with rounded corners and configurable horizontal alignment, all read from ExtendedEntry. Each
 * setting is applied once when an element arrives and again when its matching property changes.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TextAlignment = Android.Views.TextAlignment;

namespace App.Platform.Android.CustomRenderers
{
    public class ExtendedEntryRenderer : EntryRenderer
    {
        public ExtendedEntryRenderer(Context context) : base(context)
        {
        }
        
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            
            if (e.NewElement == null) {
                return;
            }
            
            if (Control != null) {
                Control.Gravity = GravityFlags.CenterVertical;
                SetPadding();
                SetBorder();
                ApplyTextAlignment();
            }
        }
        
        /// <summary>
        /// Start maps to TextStart, End to TextEnd, and any other value, including Center, maps to
        /// Center. Elements that are not an ExtendedEntry are left unchanged.
        /// </summary>
        protected void ApplyTextAlignment()
        {
            var label = Element as ExtendedEntry;
            
            if (label != null) {
                var readingDirection = label.XAlign == Xamarin.Forms.TextAlignment.Start ? TextAlignment.TextStart : label.XAlign == Xamarin.Forms.TextAlignment.End ? TextAlignment.TextEnd : TextAlignment.Center;
                Control.TextAlignment = readingDirection;
            }
        }
        
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            
            if (e.PropertyName == ExtendedEntry.XAlignProperty.PropertyName) ApplyTextAlignment();
            if (e.PropertyName == ExtendedEntry.HasBorderProperty.PropertyName ||
                e.PropertyName == ExtendedEntry.BorderColorProperty.PropertyName ||
                e.PropertyName == ExtendedEntry.CornerRadiusProperty.PropertyName) {
                SetBorder();
            }
            
            if (e.PropertyName == "Padding") {
                SetPadding();
            }
        }
        
        /// <summary>
        /// Replaces the native background with a GradientDrawable that carries the fill colour, the
        /// corner radius and, when HasBorder is set, the stroke.
        /// </summary>
        private void SetBorder()
        {
            var label = Element as ExtendedEntry;
            
            if (label != null) {
                float pixelDensity = Context.Resources.DisplayMetrics.Density;
                var borderDrawable = new GradientDrawable();
                
                if (label.HasBorder) {
                    // The stroke is one density-independent pixel cast to int, so density 2.625
                    // gives 2 px; a null BorderColor falls back to default(Color).
                    borderDrawable.SetStroke((int) pixelDensity, label.BorderColor.GetValueOrDefault().ToAndroid());
                }
                borderDrawable.SetColor(label.BackgroundColor.ToAndroid());
                // The radius is given in dp: CornerRadius 8 at density 3 gives 24 px.
                borderDrawable.SetCornerRadius(label.CornerRadius*pixelDensity);
                // Once its colour has been copied into the drawable, the element's own background
                // is set to transparent, so the colour shows only inside the drawable's shape. A
                // later SetBorder call therefore reads this transparent value as the fill.
                label.BackgroundColor = Xamarin.Forms.Color.Transparent;
                
                Control.Background = borderDrawable;
            }
        }
        
        private void SetPadding()
        {
            if (Control == null || Element == null) return;
            
            // The cast requires the element to be an ExtendedEntry.
            var entry = (ExtendedEntry) Element;
            
            float pixelDensity = Context.Resources.DisplayMetrics.Density;
            // Padding is in dp and truncated: 10 at density 2.75 gives 27 px.
            var left   = (int)(entry.Padding.Left * pixelDensity);
            var top    = (int)(entry.Padding.Top * pixelDensity);
            var right  = (int)(entry.Padding.Right * pixelDensity);
            var bottom = (int)(entry.Padding.Bottom * pixelDensity);
            
            Control.SetPadding(left, top, right, bottom);
        }
    }
}
