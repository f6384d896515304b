/*
 * Attached properties let any Xamarin.Forms view carry a background image name, an optional tint
 * color and an image aspect, and the image is rendered once the view has a usable size. Changing
 * BackgroundImage renders at once, or, if the view has no positive size yet, subscribes to
 * SizeChanged so UpdateLayout runs when layout supplies one. Changing TintColor re-renders
 * directly. UpdateLayout gets its collaborators from Resolver: SVG names are rasterized by
 * ISvgImageProvider, Image and ImageButton receive an ImageSource, and other views get the bytes
 * applied to their native element through ImageProperty<IBackground>.
 */
using System;
using System.Linq;
using App.Platform.Forms.FSS;
using App.Platform.Forms.FSS.Renderers;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Forms
{
	public class AppLayout
	{		
		public static Color GetTintColor(BindableObject view)
		{
			return (Color)view.GetValue(TintColorProperty);
		}

		public static void SetTintColor(BindableObject view, object value)
		{
			view.SetValue(TintColorProperty, value);
		}

		static void TintColorPropertyChanged(
			BindableObject bindable,
			object oldValue,
			object newValue)
		{
			var view = bindable as View;

			// Only a View can be rendered, and UpdateLayout ignores null, so a tint set on a
			// bindable that is not a View has no effect.
			UpdateLayout(view);
		}

		static void UpdateLayout(View control)
		{
			if (control == null)
				return;

			// A negative request (the Forms default is -1) means none was set, so the laid-out
			// size is used; for example WidthRequest -1 with Width 120 gives 120, while
			// WidthRequest 80 gives 80.
			var controlWidth = control.WidthRequest < 0 ? control.Width : control.WidthRequest;
			var controlHeight = control.HeightRequest < 0 ? control.Height : control.HeightRequest;

			// Nothing can be rasterized without a positive size; any SizeChanged subscription
			// stays in place, so a later layout pass tries again.
			if (controlWidth <= 0 || controlHeight <= 0)
				return;

			// Once a size is known the handler is detached, so later resizes do not re-render
			// unless BackgroundImage or TintColor changes again.
			control.SizeChanged -= Control_SizeChanged;

			var backgroundImage = GetBackgroundImage(control);
			var tintColor = GetTintColor(control);

			var aspect = GetAspectImage(control);

			Color? color = tintColor;
			// A tint with alpha 0 is passed on as null, which renders with no tint.
			if (tintColor.A == 0d)
				color = null;

			// For names that are not SVG, the string itself becomes the ImageSource through the
			// implicit conversion, and that is what Image and ImageButton receive.
			ImageSource source = backgroundImage;
			object imageBytes = null;

			if (control is IImageElement ime)
			{
				// An empty name resets any background applied earlier and stops.
				if (string.IsNullOrEmpty(backgroundImage))
				{
					Resolver.Resolve<ImageProperty<IBackground>>()
						.Reset(control);
					return;
				}

				// A name containing ".svg" is rendered to bytes at the view's size using the
				// element's own Aspect; if bytes come back, a stream source over them replaces the
				// string source.
				if (backgroundImage.Contains(".svg"))
				{
					imageBytes = Resolver.Resolve<ISvgImageProvider>()
						.Render(backgroundImage, ime.Aspect, 
							ScaleMode.Linear,
							new Size(controlWidth, controlHeight), new Thickness(0), color);

					if (imageBytes != null)
						source = ImageSource.FromStream(() => new System.IO.MemoryStream((byte[])imageBytes));
				}
				else if (control is Button && backgroundImage != null)
				{
					// A Button with a name that is not SVG loads the resource through IFileUtils
					// and renders it with the other Render overload; the bytes reach the button
					// through the default branch of the switch below.
					var res = Resolver.Resolve<IFileUtils>().GetResource(backgroundImage);

					if (res != null)
					{
						imageBytes = Resolver.Resolve<ISvgImageProvider>().Render(
							res,
							ime.Aspect,
							new Size(controlWidth, controlHeight),
							color);
					}
				}
			}
			else
			{
				if (string.IsNullOrEmpty(backgroundImage))
				{
					Resolver.Resolve<ImageProperty<IBackground>>()
						.Reset(control);
					return;
				}

				// Views without an image element take only SVG names, rendered with the
				// AspectImage property; other names leave imageBytes null, so nothing is applied.
				if (backgroundImage.Contains(".svg"))
				{
					imageBytes = Resolver.Resolve<ISvgImageProvider>().Render(
						backgroundImage, aspect,
						ScaleMode.Linear,
						new Size(controlWidth, controlHeight), new Thickness(0), color);
				}
			}

			switch (control)
			{
				case Image view:
					view.Source = source;
					break;
				case ImageButton imageButton:
					imageButton.Source = source;
					break;
				default:
					if (imageBytes != null)
					{
						// The native renderer may not exist yet, so the bytes are applied after
						// WaitRenderer completes, and the continuation is moved to the main thread
						// because native views must be changed there.
						var background = Resolver.Resolve<ImageProperty<IBackground>>();

						background.WaitRenderer(control).ContinueWith(t =>
						{
							Device.BeginInvokeOnMainThread(() =>
							{
								background.SetImageToNativeElement(control, imageBytes);
							});
						});
					}
					break;
			}
		}

		public static readonly BindableProperty TintColorProperty =
			BindableProperty.CreateAttached(propertyName: "TintColor",
									  returnType: typeof(Color),
									  declaringType: typeof(AppLayout),
									  defaultValue: default(Color),
									  defaultBindingMode: BindingMode.OneWay,
									  propertyChanged: TintColorPropertyChanged);

		/// <summary>
		/// This property is not attached and has no change callback, so setting it alone does not
		/// re-render; its value is read on the next UpdateLayout.
		/// </summary>
		public static readonly BindableProperty AspectImageProperty =
			BindableProperty.Create(propertyName: "AspectImage",
									  returnType: typeof(Aspect),
									  declaringType: typeof(AppLayout),
									  defaultValue: Aspect.AspectFit,
									  defaultBindingMode: BindingMode.OneWay);

		public static Aspect GetAspectImage(BindableObject view)
		{
			return (Aspect)view.GetValue(AspectImageProperty);
		}

		public static void SetAspectImage(BindableObject view, Aspect? value)
		{
			view.SetValue(AspectImageProperty, value);
		}

		public static readonly BindableProperty BackgroundImageProperty =
			BindableProperty.CreateAttached(propertyName: "BackgroundImage",
									  returnType: typeof(string),
									  declaringType: typeof(VisualElement),
									  defaultValue: (string)null,
									  defaultBindingMode: BindingMode.OneWay,
									  propertyChanged: BackgroundImagePropertyChanged);

		public static string GetBackgroundImage(BindableObject view)
		{
			return (string)view.GetValue(BackgroundImageProperty);
		}

		public static void SetBackgroundImage(BindableObject view, string value)
		{
			view.SetValue(BackgroundImageProperty, value);
		}

		static void BackgroundImagePropertyChanged(
			BindableObject bindable,
			object oldValue,
			object newValue)
		{
			var view = bindable as View;

			if (view == null)
				return;

			var controlWidth = view.WidthRequest < 0 ? view.Width : view.WidthRequest;
			var controlHeight = view.HeightRequest < 0 ? view.Height : view.HeightRequest;

			// If the view has not been laid out yet, rendering waits for its next SizeChanged.
			if (controlWidth <= 0 || controlHeight <= 0)
			{
				view.SizeChanged += Control_SizeChanged;
			}
			else
			{
				UpdateLayout(view);
			}
		}

		static void Control_SizeChanged(object sender, EventArgs e)
		{
			UpdateLayout(sender as View);
		}
	}
}
