/*
 * Lets shared FSS image styling reach Android views. The generic base reads the renderer bindable
 * property of the Xamarin.Forms Android platform through reflection. Two singleton subclasses,
 * registered for the shared IBackground and IIcon image properties, take the native image as a
 * byte array of an encoded bitmap, decode it into a BitmapDrawable and put it on the element's
 * renderer. Backgrounds go on the renderer's view. Icons go on a button's background or an image
 * view's content, and are cleared with null or a transparent drawable.
 */
using System;
using System.Reflection;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Android.Forms.FSS.Renderers
{
    using App.Platform.Ioc;


    public abstract class ImageProperty<TProperty> : App.Platform.Forms.FSS.Renderers.ImageProperty<TProperty>
    {
        /// <summary>
        /// Passing true makes a missing type throw here, when the property object is constructed,
        /// rather than on first use.
        /// </summary>
        protected Type XamarinFormsPlatformType = Type.GetType( "Xamarin.Forms.Platform.Android.Platform, Xamarin.Forms.Platform.Android", true );
        protected BindableProperty? rendererProperty;

        protected override BindableProperty RendererProperty
        {
            get
            {
                // The static field is looked up with public and non-public binding and kept in
                // rendererProperty after the first read. GetValue takes null because the field is
                // static.
                this.rendererProperty = this.rendererProperty ?? (BindableProperty?) this.XamarinFormsPlatformType.GetField( "RendererProperty",
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic ).GetValue( null );
                return this.rendererProperty;
            }
        }
    }

    [Provides( typeof( App.Platform.Forms.FSS.Renderers.ImageProperty<App.Platform.Forms.FSS.Renderers.IBackground> ), Singleton = true )]
    public class BackgroundImageProperty : ImageProperty<App.Platform.Forms.FSS.Renderers.IBackground>
    {
        public override void SetImageToNativeElement( VisualElement element, object nativeImage )
        {
            // Nothing happens unless a renderer with a native view exists and an image is given.
            if ( GetRenderer( element ) is IVisualElementRenderer nativeElement && nativeElement.View != null && nativeImage != null )
            {
                var bitmapBytes = (byte[]) nativeImage;
                // DecodeByteArray decodes the whole array, and the drawable is built with the
                // application resources so the bitmap is scaled for the display density.
                var drawable = new BitmapDrawable( global::Android.App.Application.Context.Resources, BitmapFactory.DecodeByteArray( bitmapBytes, 0, bitmapBytes.Length ) );

                nativeElement.View.Background = drawable;
            }
        }

        protected override void ClearImageFromNativeElement( VisualElement element )
        {
            if ( GetRenderer( element ) is IVisualElementRenderer nativeElement )
            {
                if ( nativeElement.View != null )
                {
                    nativeElement.View.Background = null;
                }
            }
        }
    }

    [Provides( typeof( App.Platform.Forms.FSS.Renderers.ImageProperty<App.Platform.Forms.FSS.Renderers.IIcon> ), Singleton = true )]
    public class IconImageProperty : ImageProperty<App.Platform.Forms.FSS.Renderers.IIcon>
    {
        public override void SetImageToNativeElement( VisualElement element, object nativeImage )
        {
            if ( GetRenderer( element ) is IVisualElementRenderer nativeElement && nativeImage != null )
            {
                var bitmapBytes = (byte[]) nativeImage;
                var drawable = new BitmapDrawable( global::Android.App.Application.Context.Resources, BitmapFactory.DecodeByteArray( bitmapBytes, 0, bitmapBytes.Length ) );

                // Buttons take the icon as their background and image renderers as their drawable.
                // Other renderers fall through to the fast-renderer check below, which runs
                // regardless of these branches.
                if ( nativeElement is ButtonRenderer )
                {
                    if ( ( nativeElement as ButtonRenderer )!.Control == null )
                    {
                        return;
                    }

                    ( nativeElement as ButtonRenderer )!.Control!.Background = drawable;
                }
                else if ( nativeElement is Xamarin.Forms.Platform.Android.ImageRenderer )
                {
                    if ( ( nativeElement as ImageRenderer )!.Control == null )
                    {
                        return;
                    }

                    ( nativeElement as ImageRenderer )!.Control.SetImageDrawable( drawable );
                }

                // The fast image renderer is matched by its full type name and is itself the
                // ImageView, so it is cast directly.
                if ( nativeElement.GetType().ToString() == "Xamarin.Forms.Platform.Android.FastRenderers.ImageRenderer" )
                {
                    ( nativeElement as ImageView )!.SetImageDrawable( drawable );
                }
            }
        }

        protected override void ClearImageFromNativeElement( VisualElement element )
        {
            if ( GetRenderer( element ) is IVisualElementRenderer nativeElement )
            {
                if ( nativeElement is ButtonRenderer )
                {
                    if ( ( nativeElement as ButtonRenderer )!.Control == null )
                    {
                        return;
                    }

                    ( nativeElement as ButtonRenderer )!.Control!.Background = null;
                }
                else if ( nativeElement is Xamarin.Forms.Platform.Android.ImageRenderer )
                {
                    // Images are cleared with a transparent ColorDrawable rather than null, while
                    // buttons get a null background.
                    if ( ( nativeElement as ImageRenderer )!.Control == null )
                    {
                        return;
                    }

                    ( nativeElement as ImageRenderer )!.Control.SetImageDrawable( new ColorDrawable( global::Android.Graphics.Color.Transparent ) );
                }

                if ( nativeElement.GetType().ToString() == "Xamarin.Forms.Platform.Android.FastRenderers.ImageRenderer" )
                {
                    ( nativeElement as ImageView )!.SetImageDrawable( new ColorDrawable( global::Android.Graphics.Color.Transparent ) );
                }
            }
        }
    }
}
