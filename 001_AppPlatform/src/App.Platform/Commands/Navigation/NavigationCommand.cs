using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Platform.Forms.Helpers;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Commands.Navigation
{
	/// <summary>
	/// Shows a page with the intent given to <see cref="Execute"/>: resolves the page, runs the custom lambda
	/// on it, hands it the intent and pushes it on the navigation.
	/// </summary>
	/// <typeparam name="TIntent">The page's intent, the command's parameter</typeparam>
	/// <typeparam name="TPage">The page to show</typeparam>
	public class NavigationCommand<TIntent, TPage> : ICommand where TPage : Page, IAsyncPage<TIntent>
	{
		protected readonly INavigation navigation;
		protected readonly bool isClearNavigation;
		protected TPage page;
		protected Action<TPage> customLambda;
		protected bool isNavigating;

		/// <param name="navigation">The navigation the page is pushed on</param>
		/// <param name="page">The page to show instead of a resolved one</param>
		/// <param name="isClearNavigation">Remove the pages between the root and the shown page</param>
		public NavigationCommand(INavigation navigation, TPage page = null, bool isClearNavigation = false)
		{
			this.navigation = navigation;
			this.page = page;
			this.isClearNavigation = isClearNavigation;
		}

		/// <summary>
		/// True (the default): each execution shows a new page. False: the page is kept and shown again.
		/// </summary>
		public bool DoNotCachePage { get; set; } = true;

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Runs the lambda on the page before it receives its intent.
		/// </summary>
		public NavigationCommand<TIntent, TPage> WithCustomLambda(Action<TPage> lambda)
		{
			customLambda = lambda;
			return this;
		}

		/// <summary>
		/// False while the page is being shown, so a second tap does not show it twice.
		/// </summary>
		public bool CanExecute(object parameter)
		{
			return !isNavigating;
		}

		public async void Execute(object parameter)
		{
			if (isNavigating)
			{
				return;
			}

			SetNavigating(true);

			try
			{
				var target = ResolvePage();

				customLambda?.Invoke(target);
				target.SetIntent(IntentFrom(parameter));

				await ShowAsync(target);
			}
			finally
			{
				SetNavigating(false);
			}
		}

		protected virtual async Task ShowAsync(TPage target)
		{
			await navigation.PushWithActionAsync(target);

			if (isClearNavigation)
			{
				foreach (var stalePage in navigation.NavigationStack.Skip(1).Where(p => p != target).ToList())
				{
					navigation.RemovePage(stalePage);
				}
			}
		}

		protected TPage ResolvePage()
		{
			var target = page ?? Resolver.Resolve<TPage>();

			page = DoNotCachePage ? null : target;
			return target;
		}

		protected static TIntent IntentFrom(object parameter)
		{
			if (parameter == null && typeof(TIntent) == typeof(EmptyIntent))
			{
				return (TIntent)(object)new EmptyIntent();
			}

			return parameter == null ? default(TIntent) : (TIntent)parameter;
		}

		private void SetNavigating(bool value)
		{
			isNavigating = value;
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
