/*
 * Works out which styles apply to each element while a tree of elements is walked from the root
 * down. Create seeds a root node with the stylesheet's top-level selectors as candidates. Each
 * Derive call for a child element moves the candidates that match into the child's effective list,
 * carries non-immediate candidates further down, and adds nested styles reachable from the
 * parent's effective styles. EffectiveStyle then folds the sorted effective list into one Style.
 * Static wraps the current result in a node whose Derive returns itself, so every descendant
 * inherits it unchanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Forms.FSS
{
    public class Node
    {
        protected Stylesheet stylesheet;
        /// <summary>
        /// The returned node shares this node's lists rather than copies. Its Derive ignores the
        /// element, so everything below it gets exactly this node's styles.
        /// </summary>
        public Node Static { get {
                return new StaticNode {
                    stylesheet = stylesheet,
                    effectiveStyles = this.effectiveStyles,
                    potentialStyles = this.potentialStyles
                };
            } }

        public virtual Node Derive(Element element)
        {
            // The whole derivation holds the stylesheet-wide lock, so it never runs at the same
            // time as other code locked on the same object.
            lock (Stylesheet.Locker)
            {
                var node = new Node(this.stylesheet);

                foreach (var kvp in this.potentialStyles)
                {
                    if (kvp.Key.ElementMatches(element))
                    {
                        node.effectiveStyles.AddRange(kvp.Value);
                    }
                }

                // Immediate selectors are dropped here, so they can match only direct children of
                // the node that held them as candidates.
                foreach (var kvp in this.potentialStyles)
                {
                    if (!kvp.Key.Immediate)
                    {
                        if (!node.potentialStyles.ContainsKey(kvp.Key))
                        {
                            node.potentialStyles[kvp.Key] = new List<Style>();
                        }

                        node.potentialStyles[kvp.Key].AddRange(kvp.Value);
                    }
                }

                // Styles nested under this node's effective styles either apply to the element now
                // or, if non-immediate, wait as candidates for deeper descendants.
                foreach (var style in this.effectiveStyles)
                {
                    foreach (var childkvp in this.stylesheet.GetChildStyles(style))
                    {
                        if (childkvp.Key.ElementMatches(element))
                        {
                            node.effectiveStyles.Add(childkvp.Value);
                        }

                        if (!childkvp.Key.Immediate)
                        {
                            if (!node.potentialStyles.ContainsKey(childkvp.Key))
                            {
                                node.potentialStyles[childkvp.Key] = new List<Style>();
                            }

                            node.potentialStyles[childkvp.Key].Add(childkvp.Value);
                        }
                    }
                }

                // Sorting by ascending Score puts the highest-scored styles last, so
                // EffectiveStyle merges them last.
                node.effectiveStyles.Sort((a, b) => a.Score.CompareTo(b.Score));

                return node;
            }
        }

        public Style EffectiveStyle
        {
            get
            {
                // Starts from an empty Style, so a node with no effective styles, such as a fresh
                // root, yields an empty one.
                var effectiveStyle = new Style();

                foreach (var style in this.effectiveStyles)
                {
                    effectiveStyle = effectiveStyle.Merge(style);
                }

                return effectiveStyle;
            }
        }

        public static Node Create(Stylesheet stylesheet)
        {
            // Each top-level selector starts with a one-item style list, and the root's own
            // effective list stays empty.
            return new Node(stylesheet)
            {
                potentialStyles = new ConcurrentDictionary<Selector, List<Style>>(stylesheet.Root.Select(kvp => new KeyValuePair<Selector, List<Style>>(kvp.Key, new List<Style>() { kvp.Value })))
            };
        }

        protected List<Style> effectiveStyles = new List<Style>();
        protected ConcurrentDictionary<Selector, List<Style>> potentialStyles = new ConcurrentDictionary<Selector, List<Style>>();

        public Node(Stylesheet stylesheet)
        {
            this.stylesheet = stylesheet;
        }

        protected class StaticNode: Node
        {
            public StaticNode() : base(null)
            {
            }

            public override Node Derive(Element element)
            {
                return this;
            }
        }
    }
}
