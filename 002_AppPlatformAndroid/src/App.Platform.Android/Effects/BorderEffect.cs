/*
 * Draws a rounded, stroked rectangle behind an element's native views. On attach it finds the
 * shared BorderEffect among the element's effects and builds a GradientDrawable from the element's
 * background colour and the effect's radius, width and colour. It sets that drawable, with outline
 * clipping, on both the control and the container. Detach only resets the container's outline
 * provider to the background outline. Exceptions in either step are caught and dropped.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ADrawables = Android.Graphics.Drawables;
using FormsColor = Xamarin.Forms.Color;
using FormsEffect = Xamarin.Forms.Effect;


namespace App.Platform.Android.Effects
{
    using App.Platform.Forms.Effects;

    public class BorderEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
                var effect = ( App.Platform.Forms.Effects.BorderEffect ) Element.Effects.FirstOrDefault( e => e is App.Platform.Forms.Effects.BorderEffect );
                // The cast throws for an element that is not a VisualElement, and the catch below
                // then ends the attach without a border.
                FormsColor background = ( ( VisualElement ) Element ).BackgroundColor;

                if ( effect != null )
                {
                    var gradientDrawable = new ADrawables.GradientDrawable();

                    gradientDrawable.SetShape( ADrawables.ShapeType.Rectangle );
                    gradientDrawable.SetColor( background.ToAndroid() );
                    // Radius is in density-independent units, so it is scaled: 8 at density 2.5
                    // gives 20 pixels. The stroke width below is only truncated to int.
                    gradientDrawable.SetCornerRadius( effect.BorderRadius * scale );
                    gradientDrawable.SetStroke( ( int ) effect.BorderWidth, effect.BorderColor.ToAndroid() );

                    if ( Control != null )
                    {
                        Control.ClipToOutline = true;
                        Xamarin.Forms.Platform.Android.ViewExtensions.SetBackground( Control, gradientDrawable );
                    }

                    if ( Container != null )
                    {
                        Container.ClipToOutline = true;
                        Xamarin.Forms.Platform.Android.ViewExtensions.SetBackground( Container, gradientDrawable );
                    }
                }
            }
            catch ( Exception ex )
            {

            }
        }
        protected override void OnDetached()
        {
            try
            {
                Container.OutlineProvider = global::Android.Views.ViewOutlineProvider.Background;
            }
            catch
            {
            }
        }
    }
}
