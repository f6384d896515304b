using System;
using System.Linq;
using System.Reflection;
using App.Platform.Forms.Resources;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Forms.Behaviors
{
	/// <summary>
	/// Shows in an image a picture embedded in one of the app's assemblies, named by <see cref="Source"/>
	/// (e.g. "Member.Base.Resources.Images.Logo.png"): the resource is written to a file by the
	/// <see cref="IResourceMaterializer"/> and the image shows that file. A name no assembly embeds is
	/// shown as a file or platform image of that name.
	/// </summary>
	public class LocalImageBehavior : Behavior<Image>
	{
		public static readonly BindableProperty SourceProperty =
			BindableProperty.Create(nameof(Source), typeof(string), typeof(LocalImageBehavior), null,
				propertyChanged: (bindable, oldValue, newValue) => ((LocalImageBehavior)bindable).LoadImage());

		protected Image image;

		public string Source
		{
			get { return (string)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		protected override void OnAttachedTo(Image bindable)
		{
			base.OnAttachedTo(bindable);
			image = bindable;
			LoadImage();
		}

		protected override void OnDetachingFrom(Image bindable)
		{
			image = null;
			base.OnDetachingFrom(bindable);
		}

		protected void LoadImage()
		{
			var target = image;
			var source = Source;

			if (target == null || string.IsNullOrEmpty(source))
			{
				return;
			}

			var materializer = ResolveMaterializer();
			var assembly = materializer == null ? null : FindAssembly(materializer, source);

			if (assembly == null)
			{
				target.Source = ImageSource.FromFile(source);
				return;
			}

			materializer.MaterializeResourceAsync(source, assembly).ContinueWith(result =>
			{
				if (result.Status != System.Threading.Tasks.TaskStatus.RanToCompletion || result.Result == null)
				{
					return;
				}

				Device.BeginInvokeOnMainThread(() =>
				{
					if (image == target && Source == source)
					{
						target.Source = ImageSource.FromFile(result.Result);
					}
				});
			});
		}

		protected static IResourceMaterializer ResolveMaterializer()
		{
			try
			{
				return Resolver.IsRegistered<IResourceMaterializer>() ? Resolver.Resolve<IResourceMaterializer>() : null;
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		protected static Assembly FindAssembly(IResourceMaterializer materializer, string resourceName)
		{
			return System.AppDomain.CurrentDomain.GetAssemblies()
				.Where(assembly => !assembly.IsDynamic)
				.FirstOrDefault(assembly => materializer.ContainsResource(resourceName, assembly));
		}
	}
}
