/*
 * Keeps the element tree under a root element styled from a stylesheet's root Node. Newly added
 * descendants are walked once, hooked for property changes and restyled. RestyleSubtree gets each
 * element's Node by deriving down from the root through its parents, caches it by element Id, and
 * applies that node's EffectiveStyle. Changes to a few style-relevant properties clear the cache
 * and restyle the changed element's subtree, and the paused flag mutes both event paths.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using App.Platform.Forms.Pages;
using Xamarin.Forms;

namespace App.Platform.Forms.FSS
{
	public class Styler
	{
		public Styler(Element rootElement, Node rootNode, bool enableStyler = true)
		{
			this.rootElement = rootElement;
			this.rootNode = rootNode;
			EnableStylesheet(enableStyler);

			if (enableStyler)
			{
				// Treats the root itself as a newly added descendant, so the existing tree is
				// discovered and styled at once.
				OnDescendantAdded(null, new ElementEventArgs(rootElement));
			}
		}

		public void Pause(Action action)
		{
			// Events raised while the action runs are dropped, not queued.
			paused = true;
			action();
			paused = false;
		}

		internal void ReplaceStylesheet(Node rootNode)
		{
			this.rootNode = rootNode;

			// The cache holds nodes derived from the old root, so it must be emptied before
			// restyling.
			nodeCache.Clear();

			RestyleSubtree(rootElement);

			if (rootElement is Xamarin.Forms.ContentPage)
				RestyleSubtree((rootElement as Xamarin.Forms.ContentPage).Content);
		}

		protected void SetupEvents()
		{
			rootElement.DescendantAdded += OnDescendantAdded;
		}

		public void OnDescendantAdded(object sender, ElementEventArgs args)
		{
			if (paused)
				return;

			DiscoverNestedElements(args.Element);
		}
		
		protected void DiscoverNestedElements(Element element)
		{
			// styledNodes is static, so an element already discovered by any Styler is skipped
			// here; nothing in this class removes Ids from it.
			if (styledNodes.Contains(element.Id))
				return;
			styledNodes.Add(element.Id);

			// Restyle this element whenever one of its style-relevant properties changes.
			element.PropertyChanged += OnPropertyChanged;
			var layoutElement = element as ILayoutController;

			// For a ViewCell, the children of its View are walked instead.
			if (element is ViewCell)
				layoutElement = ((element as ViewCell).View as ILayoutController);

			if (element is ListView)
			{
				ListView listView = element as ListView;

				if (listView.Header is Element)
					DiscoverNestedElements(listView.Header as Element);

				if (listView.Footer is Element)
					DiscoverNestedElements(listView.Footer as Element);
			}

			if (layoutElement != null)
			{
				foreach (Element obj in (layoutElement as ILayoutController).Children)
					DiscoverNestedElements(obj);
			}

			if (element is Pages.ContentPage page)
				DiscoverNestedElements(page.ToolbarStackLayout);

			// Runs after nested elements are discovered and restyles this element's whole subtree.
			RestyleSubtree(element);
		}

		protected void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			// Example: a change to IsVisible gets past this check, while a change to Text returns
			// here.
			if (!PropertiesAffectingStyles.Contains(args.PropertyName))
				return;

			if (paused)
				return;

			RemoveNodeFromCache(sender as Element);
			RestyleSubtree(sender as Element);
		}

		/// <summary>
		/// The recursive calls below re-enter the lock on rootElement on the same thread.
		/// </summary>
		public void RestyleSubtree(Element subTreeRoot)
		{
			// Only one thread is allowed to modify this elements property at any one time
			lock (rootElement)
			{
				ILayoutController layoutController = subTreeRoot as ILayoutController;

				// A ViewCell is styled through its View, whose children are then visited.
				if (subTreeRoot is ViewCell viewCell)
				{
					layoutController = viewCell.View as ILayoutController;
					subTreeRoot = viewCell.View;
				}

				try
				{
					// Elements whose parent chain breaks before reaching the root raise
					// OrphanNodeException and stay unstyled, as do disposed ones; their children
					// are still visited.
					ComputeStyleNodeFor(subTreeRoot).EffectiveStyle.Apply(subTreeRoot);
				} catch (OrphanNodeException) { } catch (ObjectDisposedException) { }

				if (layoutController != null)
				{
					foreach (Element child in layoutController.Children)
						RestyleSubtree(child);
				}

				if (subTreeRoot is Pages.ContentPage contentPage)
					RestyleSubtree(contentPage.ToolbarStackLayout);
			}
		}

		protected Node ComputeStyleNodeFor(Element element)
		{
			// Reached when walking up Parent ends without meeting the root.
			if (element == null)
				throw new OrphanNodeException();
			
			// The styleNode for the root element is just the stylesheet's root node
			if (element == rootElement)
				return rootNode.Derive(element);

			// A nested page with its own Styler is styled from that Styler's root instead of this
			// one's.
			if (element is Pages.ContentPage && ((Pages.ContentPage)element).Styler is Styler styler)
				return styler.rootNode.Derive(styler.rootElement);

			// The styleNode for the root element's content is the stylesheet's root derived from the rootNode.
			if (rootElement is Xamarin.Forms.ContentPage contentPage && contentPage.Content == element)
				return rootNode.Derive(rootElement).Derive(element);

			// The cache is checked only after these special cases, so root and page nodes are
			// derived again on every call.
			if (nodeCache.TryGetValue(element.Id, out Node cachedNode))
				return cachedNode;

			// Otherwise, the styleNode for this element is the styleNode of the parent element
			// derived by checking the styles for a match against this element.
			Element parent = element.Parent;
			
			// A cell is styled under its ListView, falling back to Parent when ParentListView is
			// null.
			if (element is ViewCell)
				parent = (element as ViewCell).ParentListView ?? element.Parent;

			// Recursion climbs to the root and caches each ordinary ancestor's node on the way
			// back down.
			Node node = ComputeStyleNodeFor(parent).Derive(element);
			
			nodeCache[element.Id] = node;

			return node;
		}

		protected void RemoveNodeFromCache(Element element)
		{
			// Clears every cached node, not just this element's, so all nodes are derived again on
			// the next restyle.
			nodeCache.Clear();
		}

		public void EnableStylesheet(bool isEnable = true)
		{
			// Disabling also sets paused, so property-change events stop too, though those
			// handlers stay attached.
			paused = !isEnable;
			if (isEnable)
				rootElement.DescendantAdded += OnDescendantAdded;
			else
				rootElement.DescendantAdded -= OnDescendantAdded;
		}

		protected Element rootElement;
		protected Node rootNode;

		// Styler won't process events when paused is true
		protected bool paused = false;

		// These are property names that will trigger a restyle of the element's subtree
		protected HashSet<string> PropertiesAffectingStyles = new HashSet<string>() { "StyleId", "ClassId", "Header", "Footer", "IsVisible", "Parent" };
		private class OrphanNodeException : Exception { public OrphanNodeException() : base() { } }

		protected static HashSet<Guid> styledNodes = new HashSet<Guid>();
		/// <summary>
		/// Keyed by element Id; filled by ComputeStyleNodeFor and emptied wholesale by
		/// ReplaceStylesheet and RemoveNodeFromCache.
		/// </summary>
		protected ConcurrentDictionary<Guid, Node> nodeCache = new ConcurrentDictionary<Guid, Node>();
		protected HashSet<Guid> myStyledNodes = new HashSet<Guid>();
	}
}
