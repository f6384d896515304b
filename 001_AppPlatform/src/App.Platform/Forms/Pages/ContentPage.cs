using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using App.Platform.Forms.FSS;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Forms.Pages
{
	/// <summary>
	/// The app's page. It has a toolbar of its own (<see cref="ToolbarStackLayout"/>, whose children are
	/// <see cref="ToolbarElements"/>), is styled by the app's stylesheet through its <see cref="Styler"/>,
	/// takes in the style dictionary named after its class, and follows the on-screen keyboard.
	/// </summary>
	public class ContentPage : Xamarin.Forms.ContentPage
	{
		public static readonly BindableProperty PageIconProperty =
			BindableProperty.Create(nameof(PageIcon), typeof(string), typeof(ContentPage), null,
				propertyChanged: (bindable, oldValue, newValue) => ((ContentPage)bindable).OnPageIconChanged((string)newValue));

		public static readonly BindableProperty ToolbarUpdateDummyProperty =
			BindableProperty.Create(nameof(ToolbarUpdateDummy), typeof(int), typeof(ContentPage), 0,
				propertyChanged: (bindable, oldValue, newValue) => ((ContentPage)bindable).UpdateToolbar());

		public static readonly BindableProperty KeyboardHeightProperty =
			BindableProperty.Create(nameof(KeyboardHeight), typeof(double), typeof(ContentPage), 0d,
				propertyChanged: (bindable, oldValue, newValue) => ((ContentPage)bindable).OnKeyboardHeightChanged((double)oldValue, (double)newValue));

		public static readonly BindableProperty EnableStylesheetProperty =
			BindableProperty.Create(nameof(EnableStylesheet), typeof(bool), typeof(ContentPage), true,
				propertyChanged: (bindable, oldValue, newValue) => ((ContentPage)bindable).Styler?.EnableStylesheet((bool)newValue));

		/// <summary>Raised after the toolbar has been laid out and styled again.</summary>
		public event EventHandler ToolbarUpdated;

		public ContentPage()
		{
			ToolbarStackLayout = new ToolbarLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			ToolbarStackLayout.Parent = this;

			var application = Xamarin.Forms.Application.Current as Application;
			EnableStylesheet = application?.StyleSheetEnabled ?? true;

			AddStyleDictionary();
			Styler = CreateStyler();
		}

		/// <summary>Applies the app's stylesheet to the page; null when the app has no stylesheet.</summary>
		public Styler Styler { get; protected set; }

		/// <summary>The page's toolbar, shown in the navigation bar beside the title.</summary>
		public ToolbarLayout ToolbarStackLayout { get; }

		/// <summary>The views in the page's toolbar.</summary>
		public IList<View> ToolbarElements => ToolbarStackLayout.Children;

		/// <summary>The name of the page's icon image (shown in menus and tabs); sets <see cref="Page.IconImageSource"/>.</summary>
		public string PageIcon
		{
			get { return (string)GetValue(PageIconProperty); }
			set { SetValue(PageIconProperty, value); }
		}

		/// <summary>Changing this number makes the page lay out and style its toolbar again.</summary>
		public int ToolbarUpdateDummy
		{
			get { return (int)GetValue(ToolbarUpdateDummyProperty); }
			set { SetValue(ToolbarUpdateDummyProperty, value); }
		}

		/// <summary>The height of the on-screen keyboard covering the page (0 while it is hidden); set by the platform.</summary>
		public double KeyboardHeight
		{
			get { return (double)GetValue(KeyboardHeightProperty); }
			set { SetValue(KeyboardHeightProperty, value); }
		}

		/// <summary>Whether the stylesheet styles this page.</summary>
		public bool EnableStylesheet
		{
			get { return (bool)GetValue(EnableStylesheetProperty); }
			set { SetValue(EnableStylesheetProperty, value); }
		}

		/// <summary>Whether the swipe from the screen's edge may go back from this page (iOS).</summary>
		public bool IsPageGestureRecognizerEnabled { get; protected set; } = true;

		/// <summary>Called before the page is shown again or pushed: styles the page anew.</summary>
		public virtual void UpdateView()
		{
			Styler?.RestyleSubtree(this);

			if (Content != null)
			{
				Styler?.RestyleSubtree(Content);
			}
		}

		/// <summary>
		/// Adds to the page's resources the style dictionaries named after its class and the classes it
		/// derives from (base app's first, then the gym app's), when the app uses global styles or
		/// <paramref name="enableStyles"/> asks for them.
		/// </summary>
		public virtual void AddStyleDictionary(bool enableStyles = false)
		{
			var application = Xamarin.Forms.Application.Current as Application;

			if (!enableStyles && (application == null || !application.GlobalStylesEnabled))
			{
				return;
			}

			foreach (var dictionaryType in FindStyleDictionaryTypes())
			{
				if (Resources.MergedDictionaries.Any(dictionary => dictionary.GetType() == dictionaryType))
				{
					continue;
				}

				try
				{
					Resources.MergedDictionaries.Add((ResourceDictionary)Activator.CreateInstance(dictionaryType));
				}
				catch (Exception exception)
				{
					Debug.WriteLine($"Style dictionary {dictionaryType.FullName} could not be loaded: {exception.Message}");
				}
			}
		}

		/// <summary>Blocks input to the page while something it started is running.</summary>
		public virtual void LockScreen()
		{
			IsBusy = true;
			SetInputBlocked(true);
		}

		public virtual void UnlockScreen()
		{
			IsBusy = false;
			SetInputBlocked(false);
		}

		/// <summary>For UI tests: signs in as <paramref name="email"/> on a page that can (a login page); any other page reports that it cannot.</summary>
		public virtual void BackdoorLoginAsUser(string email)
		{
			Debug.WriteLine($"{GetType().Name} cannot sign in as {email}: only a login page can.");
		}

		/// <summary>Called when the keyboard comes up; lays the content out again around it.</summary>
		public virtual void OnKeyboardShown()
		{
			(Content as Layout)?.ForceLayout();
		}

		/// <summary>Called when the keyboard goes away; lays the content out again.</summary>
		public virtual void OnKeyboardHidden()
		{
			(Content as Layout)?.ForceLayout();
		}

		/// <summary>Runs <paramref name="changes"/>; on iOS they are animated by the platform, elsewhere applied at once.</summary>
		protected void IOSAnimate(Action changes)
		{
			changes?.Invoke();
		}

		/// <summary>On iOS, dismisses the keyboard by taking the focus from the focused field of the page.</summary>
		protected void IOSHideKeyboard()
		{
			if (Device.RuntimePlatform != Device.iOS)
			{
				return;
			}

			foreach (var element in Descendants(Content).Where(element => element.IsFocused))
			{
				element.Unfocus();
			}
		}

		/// <summary>On iOS, stops the swipe from the screen's edge from going back from this page.</summary>
		protected void IOSDisablePageGestureRecognizer()
		{
			if (Device.RuntimePlatform == Device.iOS)
			{
				IsPageGestureRecognizerEnabled = false;
			}
		}

		protected void UpdateToolbar()
		{
			ToolbarStackLayout.ForceLayout();
			Styler?.RestyleSubtree(ToolbarStackLayout);
			ToolbarUpdated?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnPageIconChanged(string pageIcon)
		{
			IconImageSource = string.IsNullOrEmpty(pageIcon) ? null : ImageSource.FromFile(pageIcon);
		}

		protected void OnKeyboardHeightChanged(double oldHeight, double newHeight)
		{
			if (newHeight > 0 && oldHeight <= 0)
			{
				OnKeyboardShown();
			}
			else if (newHeight <= 0 && oldHeight > 0)
			{
				OnKeyboardHidden();
			}
			else
			{
				(Content as Layout)?.ForceLayout();
			}
		}

		protected Styler CreateStyler()
		{
			return CreateStyler(this, EnableStylesheet);
		}

		/// <summary>A styler of the page from the app's stylesheet; null when the app has none.</summary>
		internal static Styler CreateStyler(Element page, bool enable)
		{
			try
			{
				if (!Resolver.IsRegistered(typeof(Stylesheet)))
				{
					return null;
				}

				var node = Node.Create(Resolver.Resolve<Stylesheet>());
				return new Styler(page, node, enable);
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		protected IEnumerable<Type> FindStyleDictionaryTypes()
		{
			var assemblies = StyleAssemblies();
			var pageTypes = new List<Type>();

			for (var type = GetType(); type != null && type != typeof(ContentPage); type = type.BaseType)
			{
				pageTypes.Insert(0, type);
			}

			foreach (var pageType in pageTypes)
			{
				var name = pageType.IsGenericType ? pageType.Name.Substring(0, pageType.Name.IndexOf('`')) : pageType.Name;

				foreach (var assembly in assemblies)
				{
					foreach (var type in ExportedTypes(assembly))
					{
						if (type.Name == name &&
							!type.IsAbstract &&
							typeof(ResourceDictionary).IsAssignableFrom(type) &&
							type.GetConstructor(Type.EmptyTypes) != null)
						{
							yield return type;
						}
					}
				}
			}
		}

		protected IList<Assembly> StyleAssemblies()
		{
			var assemblies = new List<Assembly>();

			try
			{
				if (Resolver.IsRegistered(typeof(AppDomain)))
				{
					var domain = Resolver.Resolve<AppDomain>();
					assemblies.Add(domain.BaseAssembly);
					assemblies.Add(domain.AppAssembly);
				}
			}
			catch (InvalidOperationException)
			{
				assemblies.Clear();
			}

			if (assemblies.Count == 0)
			{
				assemblies.Add(GetType().Assembly);
			}

			return assemblies.Where(assembly => assembly != null).Distinct().ToList();
		}

		static IEnumerable<Type> ExportedTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException exception)
			{
				return exception.Types.Where(type => type != null);
			}
		}

		protected void SetInputBlocked(bool blocked)
		{
			if (Content != null)
			{
				Content.InputTransparent = blocked;
			}

			ToolbarStackLayout.InputTransparent = blocked;
		}

		static IEnumerable<VisualElement> Descendants(Element root)
		{
			if (root is VisualElement visualElement)
			{
				yield return visualElement;
			}

			if (root is ILayoutController layout)
			{
				foreach (var child in layout.Children)
				{
					foreach (var descendant in Descendants(child))
					{
						yield return descendant;
					}
				}
			}
		}
	}
}
