/*
 * Wraps a content view in an inner grid and, when touch is enabled, lays a TouchView over it whose
 * swipes and clicks are forwarded to TriggerSwiped and TriggerTapped. A swipe asks GetActionsView
 * for an actions view, places it just right of the contents and slides both left by the actions
 * view's WidthRequest. A tap while the actions view is still visible slides everything back;
 * otherwise it raises Tapped. Removing the actions view from the inner grid also animates the
 * contents back to their resting position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using App.Platform.Providers;
using Xamarin.Forms;

namespace App.Platform.Forms
{
	public class SKSwipeToView : Grid
	{
		protected View contents;
		protected View actions;
		/// <summary>
		/// Holds the contents, the touch overlay and the actions view in the same cell, so they
		/// overlap.
		/// </summary>
		protected Grid layout = new Grid { VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill };
		/// <summary>
		/// Called on every swipe; if it is unset, the resulting exception is caught and logged by
		/// TriggerSwiped.
		/// </summary>
		public Func<View> GetActionsView;

		/// <summary>
		/// The empty default handlers let both events be raised without a null check.
		/// </summary>
		public event EventHandler Swiped = (a, b) => { };
		public event EventHandler Tapped = (a, b) => { };

		public TouchView TouchView { get; private set; }

		public SKSwipeToView() { }
		
		public SKSwipeToView(View contents, bool touchEnable = true)
		{
			SetContent(contents, touchEnable);
		}

		public void SetContent(View contents, bool touchEnable = true)
		{
			this.contents = contents;
			layout.Children.Add(contents);

			if (touchEnable)
			{
				TouchView = new TouchView
				{
					IsLongPressable = true,
					LockParentScroll = true
				};

				TouchView.Swiped += () =>
				{
					TriggerSwiped();
				};

				TouchView.Clicked += () =>
				{
					TriggerTapped();
				};

				// Added after the contents so the overlay sits on top and receives the touches.
				layout.Children.Add(TouchView);
			}
			Children.Add(layout);

			// Reset the actions view if one is changed
			layout.ChildRemoved += HandleChildRemoved;
		}

		protected void HandleChildRemoved(object sender, ElementEventArgs e)
		{
			if (e.Element != actions) { return; }
			// The slide distance comes from the current offset: contents at TranslationX -120 give
			// a width of 120, and (t - 1) * 120 runs from -120 back to 0.
			var actionsWidth = Math.Abs(contents.TranslationX);

			contents.Animate("Swipe Out", t => contents.TranslationX = ((t - 1) * actionsWidth));
			actions.Animate("Opacity Out", t => actions.Opacity = 1 - t, finished: (_, __) => { });
		}

		public void TriggerSwiped()
		{
			try
			{
				Swiped(this, new EventArgs());

				if (actions != null)
				{
					// Removing the previous actions view fires HandleChildRemoved, which starts
					// sliding the contents back before the new swipe-in animation replaces it.
					layout.Children.Remove(actions);
				}

				actions = GetActionsView();
				(actions.Parent as Grid)?.Children.Remove(actions);
				layout.Children.Add(actions);
				var actionsWidth = actions.WidthRequest;
				// With a WidthRequest of 120, the view starts at the contents' right edge and both
				// views then translate from 0 to -120.
				actions.Layout(new Rectangle(contents.Width, 0, actionsWidth, Height));

				actions.Animate("Swipe In", t => actions.TranslationX = -(t * actionsWidth));
				actions.Animate("Opacity In", t => actions.Opacity = t);
				contents.Animate("Swipe In", t => contents.TranslationX = -(t * actionsWidth));
				actions.StyleClass = actions.StyleClass?.ToArray();
			}
			catch (Exception ex)
			{
				Resolver.Resolve<ILoggingServiceProvider>().Error(ex.Message, ex);
			}
		}

		public void DismissActionView()
		{
			// Removal goes through the inner grid, so HandleChildRemoved animates the contents
			// back; the actions field keeps its reference.
			if (actions != null)
			{
				layout.Children.Remove(actions);
				return;
			}
		}
		
		public void TriggerTapped()
		{
			// A non-zero opacity marks the actions view as shown, so this tap closes it in 250 ms
			// instead of raising Tapped.
			if (actions != null && actions.Opacity > 0)
			{
				var actionsWidth = Math.Abs(contents.TranslationX);
				contents.Animate("Swipe Out", t => contents.TranslationX = ((t - 1) * actionsWidth), length: 250);
				actions.Animate("Opacity Out", t => actions.Opacity = 1 - t, length: 250);
				actions.Animate("Swipe Out", t => actions.TranslationX = ((t - 1) * actionsWidth), length: 250);
			}
			else
			{
				Tapped(this, new EventArgs());
			}
		}
	}
}
