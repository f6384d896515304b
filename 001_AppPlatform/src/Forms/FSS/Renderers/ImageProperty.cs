/*
 * A base class for putting rendered SVG images onto a native view. Apply records the image name
 * for an element, swaps in handlers that re-render on size, measure or property changes, and
 * renders once. SetImage asks the resolved ISvgImageProvider to render at the element's requested
 * or current size and hands the result to the subclass. Reset detaches those handlers and clears
 * the native image.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Forms.FSS.Renderers
{
	public abstract class ImageProperty<TProperty>
	{
		protected abstract BindableProperty RendererProperty { get; }
		public abstract void SetImageToNativeElement(VisualElement element, object nativeImage);
		protected abstract void ClearImageFromNativeElement(VisualElement element);

		protected ISvgImageProvider svgImageProvider => Resolver.Resolve<ISvgImageProvider>();

		protected ConcurrentDictionary<Guid, string> svgImageMap = new ConcurrentDictionary<Guid, string>();
		protected ConcurrentDictionary<Guid, string> currentSvgDescriptors = new ConcurrentDictionary<Guid, string>();
		/// <summary>
		/// Keys are weak, so an entry does not keep its element alive; each value detaches the
		/// handlers installed by the last Apply.
		/// </summary>
		private readonly ConditionalWeakTable<VisualElement, Action> handlerRemovers = new ConditionalWeakTable<VisualElement, Action>();
		
		public void Apply(VisualElement element, Aspect aspect, ScaleMode scaleMode, string image, Thickness? padding = null, Color? tintColor = null)
		{
			svgImageMap[element.Id] = image;
			// Detaching first keeps repeated Apply calls from stacking handlers that would each
			// re-render.
			if (handlerRemovers.TryGetValue(element, out Action previousRemover))
				previousRemover();
			// The handlers capture this call's aspect, scale mode, padding and tint, while the
			// image name is read from svgImageMap at each render.
			EventHandler handler = (sender, e) => SetImage(sender as VisualElement, aspect, scaleMode, padding, tintColor);
			PropertyChangedEventHandler propertyHandler = (sender, e) => SetImage(sender as VisualElement, aspect, scaleMode, padding, tintColor);
			element.MeasureInvalidated += handler;
			element.PropertyChanged += propertyHandler;
			element.SizeChanged += handler;
			handlerRemovers.AddOrUpdate(element, () =>
			{
				element.MeasureInvalidated -= handler;
				element.PropertyChanged -= propertyHandler;
				element.SizeChanged -= handler;
			});

			SetImage(element, aspect, scaleMode, padding, tintColor);
		}

		public void Reset(VisualElement element)
		{
			if (handlerRemovers.TryGetValue(element, out Action remover))
				remover();
			if (svgImageMap.ContainsKey(element.Id))
			{
				svgImageMap.TryRemove(element.Id, out string _);
				ClearImageFromNativeElement(element);
			}
		}

		public object GetRenderer(VisualElement element)
		{
			return element.GetValue(RendererProperty);
		}

		public async Task WaitRenderer(VisualElement element)
		{
			// Polls every 10 ms, at most six times (about 60 ms), and returns quietly even if no
			// renderer has appeared.
			var count = 0;

			do
			{
				await Task.Delay(10);
				count++;
			} while (count <= 5 && GetRenderer(element) == null);
		}

		protected void SetImage(VisualElement element, Aspect aspect, ScaleMode scaleMode, Thickness? padding = null, Color? tintColor = null)
		{
			var size = new Size(element.Width, element.Height);

			// Requests win only when both are set: WidthRequest 24 with HeightRequest -1 keeps the
			// laid-out size.
			if (element.WidthRequest >= 0 && element.HeightRequest >= 0)
				size = new Size(element.WidthRequest, element.HeightRequest);

			// Skips zero-sized elements and ones not yet laid out, whose Width and Height are
			// still -1.
			if (size.Width <= 0 || size.Height <= 0)
				return;

			if (!svgImageMap.TryGetValue(element.Id, out string image))
			{
				return;
			}

			SetImageToNativeElement(element, svgImageProvider.Render(image, aspect, scaleMode, size, padding ?? new Thickness(), tintColor));
		}

		protected void OnImageChanged(VisualElement element, string imageDescription, Action process)
		{
			// Runs process only when the description differs from the last one recorded for this
			// element.
			if (currentSvgDescriptors.TryGetValue(element.Id, out string currentDescriptor) && currentDescriptor == imageDescription)
				return;

			currentSvgDescriptors[element.Id] = imageDescription;
			process();
		}
	}
}
