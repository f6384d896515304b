/*
 * Holds the root Style, the flat list of every parsed Style, and a tree mapping each Style to its
 * child styles by Selector. GetChildStyles creates an empty child map on first request, under the
 * static Locker shared with parsing. Two stylesheets are equal when their style lists hold equal
 * styles in the same order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace App.Platform.Forms.FSS
{
	public class Stylesheet : IEquatable<Stylesheet>
	{
		protected Style root;

		public ConcurrentDictionary<Selector, Style> Root => GetChildStyles(root);

		public ConcurrentDictionary<Selector, Style> GetChildStyles(Style style)
		{
			lock (Locker)
			{
				if (!tree.ContainsKey(style))
				{
					tree[style] = new ConcurrentDictionary<Selector, Style>();
				}

				return tree[style];
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (!(obj is Stylesheet))
				return false;

			var o = obj as Stylesheet;
			return styles.SequenceEqual(o.styles);
		}

		public bool Equals(Stylesheet other)
		{
			return Equals((object)other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static readonly object Locker = new object();

		protected readonly List<Style> styles = new List<Style>();

		protected ConcurrentDictionary<Style, ConcurrentDictionary<Selector, Style>> tree = new ConcurrentDictionary<Style, ConcurrentDictionary<Selector, Style>>();
	}
}
