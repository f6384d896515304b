/*
 * Wraps a content view so that a swipe slides it left and reveals an actions view beside it, and a
 * tap slides it back. Both views sit in an absolute layout. On each swipe a fresh actions view is
 * requested from GetActionsView, placed just right of the content and animated in with it.
 * Removing the actions view from the layout plays the closing animation.
 */
using System;
using System.Linq;
using System.Timers;
using App.Platform.Forms;
using App.Platform.Forms.Popups;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Forms
{
	public class SwipeToView : GestureView
	{
		protected View contents;
		protected View actions;
		protected AbsoluteLayout layout;

		public Func<View> GetActionsView;
		/// <summary>
		/// Each assignment adds another handler to Tapped; earlier handlers stay attached.
		/// </summary>
		public Action ActionViewTapped
		{
			set
			{
				this.Tapped += (sender, e) => value();
			}
		}

		public SwipeToView(View contents)
		{
			layout = new AbsoluteLayout
			{
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill
			};

			this.contents = contents;
			layout.Children.Add(contents, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
			this.Content = layout;

			// Lets DismissActionView and re-swipes close the content just by removing the actions
			// view.
			layout.ChildRemoved += HandleChildRemoved;
		}

		protected void HandleChildRemoved(object sender, ElementEventArgs e)
		{
			if(e.Element != actions)
			{
				return;
			}

			double actionsWidth = Math.Abs(contents.TranslationX);

			contents.Animate("Swipe Out", t =>
			{
				// t runs 0 to 1 over 250 ms, taking TranslationX from minus the revealed width
				// back to 0.
				contents.TranslationX = ((t - 1) * actionsWidth);
			}, 16, 250);

			actions.Animate("Opacity Out", t =>
			{
				actions.Opacity = 1 - t;

			}, 16, 250, null, (_, __) =>
			{
				return;
			});
		}

		public override void TriggerSwiped()
		{
			try
			{
				base.TriggerSwiped();

				if(actions != null)
				{
					layout.Children.Remove(actions);
				}

				// If GetActionsView is unset the call throws, and the catch below logs the
				// exception.
				actions = GetActionsView();

				int crossPadding = 0;

				// A layout's left padding widens the slot and shifts it left by the same amount.
				if (actions is Xamarin.Forms.Layout<View> layoutView)
				{
					crossPadding = (int)layoutView.Padding.Left;
				}

				(actions.Parent as AbsoluteLayout)?.Children.Remove(actions);

				double actionsWidth = actions.WidthRequest;

				// Only height is proportional. Example: content width 300, padding 10,
				// WidthRequest 80 gives x 290 and width 90, and both views then slide 80 left.
				layout.Children.Add(actions, new Rectangle(contents.Width - crossPadding, 0, actionsWidth + crossPadding, 1), AbsoluteLayoutFlags.HeightProportional);

				// Puts the actions view behind the content, so it shows only as the content moves
				// away.
				layout.LowerChild(actions);

				actions.Animate("Swipe In", t =>
				{
					actions.TranslationX = -(t * actionsWidth);
				}, 16, 250);

				actions.Animate("Opacity In", t =>
				{
					actions.Opacity = t;
				}, 16, 250);

				contents.Animate("Swipe In", t =>
				{
					contents.TranslationX = -(t * actionsWidth);
				}, 16, 250);

				actions.StyleClass = actions.StyleClass?.ToArray();
			}
			catch (Exception e)
			{
				Resolver.Resolve<App.Platform.Providers.ILoggingServiceProvider>().Error(e.Message, e);
			}
		}

		public void DismissActionView()
		{
			if(this.actions != null)
			{
				layout.Children.Remove(actions);
			}
		}

		public override void TriggerTapped()
		{
			// Opacity above zero means the actions are showing, so a tap closes them; they stay in
			// the layout, faded out.
			if(actions != null && actions.Opacity > 0)
			{
				double actionsWidth = Math.Abs(contents.TranslationX);

				contents.Animate("Swipe Out", t =>
				{
					contents.TranslationX = ((t - 1) * actionsWidth);
				}, 16, 250);

				actions.Animate("Opacity Out", t =>
				{
					actions.Opacity = 1 - t;
				}, 16, 250);

				actions.Animate("Swipe Out", t =>
				{
					actions.TranslationX = ((t - 1) * actionsWidth);
				}, 16, 250);
			}
			else
			{
				base.TriggerTapped();
			}
		}
	}
}
