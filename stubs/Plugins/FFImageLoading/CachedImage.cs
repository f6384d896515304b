// Stand-in for FFImageLoading.Forms: CachedImage is a plain image view with its source, aspect, error placeholder and transformations.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
	public class CachedImage : View
	{
		/// <summary>
		/// Nothing in this stub loads the source, caches it, shows the placeholder or applies the
		/// transformations, unlike FFImageLoading's CachedImage, which downloads, caches and
		/// transforms the picture itself.
		/// </summary>
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage),
			propertyChanged: (b, o, n) => ((CachedImage)b).InvalidateMeasure());
		public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
		public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));
		public static readonly BindableProperty BitmapOptimizationsProperty = BindableProperty.Create(nameof(BitmapOptimizations), typeof(bool), typeof(CachedImage), true);
		public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage),
			defaultValueCreator: b => new List<ITransformation>());

		public ImageSource Source
		{
			get => (ImageSource)GetValue(SourceProperty);
			set => SetValue(SourceProperty, value);
		}

		public Aspect Aspect
		{
			get => (Aspect)GetValue(AspectProperty);
			set => SetValue(AspectProperty, value);
		}

		// Shown in place of a source that cannot be loaded.
		public ImageSource ErrorPlaceholder
		{
			get => (ImageSource)GetValue(ErrorPlaceholderProperty);
			set => SetValue(ErrorPlaceholderProperty, value);
		}

		public bool BitmapOptimizations
		{
			get => (bool)GetValue(BitmapOptimizationsProperty);
			set => SetValue(BitmapOptimizationsProperty, value);
		}

		// Applied in order to the loaded picture.
		public List<ITransformation> Transformations
		{
			get => (List<ITransformation>)GetValue(TransformationsProperty);
			set => SetValue(TransformationsProperty, value);
		}
	}
}
