/*
 * Builds a Stylesheet from a JSON object. The object's plain properties become a Style, and each
 * object-valued property is a CSS-like selector mapping to a nested style object. ParseJson
 * recurses through these objects. It adds each parsed Style to the inherited styles list and
 * stores it under its Selector in the child-style tree of its parent, or in the parent's own
 * dictionary for &-nested selectors.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using App.Platform.Forms.FSS.Stylesheets.JsonConverters;
using App.Platform.Ioc;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace App.Platform.Forms.FSS.Stylesheets
{
	public class JsonStylesheet : Stylesheet
	{
		/// <summary>
		/// Example: "&gt;Label#main.big.red[a=1]" gives Nest "&gt;", TagName "Label", Id "#main",
		/// ClassNames ".big.red" and Attributes "[a=1]".
		/// </summary>
		protected Regex ChildRegEx = new Regex(@"^(?<Nest>[>&])?(?<TagName>\w+)?(?<Id>#\w+)?(?<ClassNames>\.[\.\w]+)?(?<Attributes>\[.+\])?$", RegexOptions.CultureInvariant);

		public JsonStylesheet(JObject json)
		{
            root = ParseJson(json, 0, new Selector());
		}

		protected Style ParseJson(JObject json, int level, Selector parentSelector, ConcurrentDictionary<Selector, Style> subTree = null)
		{
			// Locker is static and shared by all stylesheets; the recursive calls re-enter it on
			// the same thread.
			lock (Locker)
			{
				Style root = json.ToObject<Style>(new JsonSerializer()
				{
					Converters = {
						new ColorConverter(),
						new ThicknessConverter(),
						new JsonConverters.LayoutOptionsConverter()
					}
				});
				List<JProperty> childrenProperties = json.Properties().Where(property => property.Value is JObject).ToList();

				styles.Add(root);

				foreach (var property in childrenProperties)
				{
					var childSelector = new Selector();

					var description = property.Name.Replace(" ", "");

					// & indicates that this selector is meant to have its parent selector prepended
					var willNest = description.StartsWith("&");
					// With &, the parent's selector is cloned and the parts parsed below are set
					// on top of it.
					if (willNest)
					{
						description = description.Substring(1);
						childSelector = parentSelector.Clone();
					}

					var matches = ChildRegEx.Match(description);

					if (matches.Groups["TagName"].Success)
					{
						childSelector.TagName = matches.Groups["TagName"].Value;
					}

					if (matches.Groups["ClassNames"].Success)
					{
						childSelector.Classes.AddRange(matches.Groups["ClassNames"].Value.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries));
					}

					if (matches.Groups["Id"].Success)
					{
						childSelector.Id = matches.Groups["Id"].Value.Substring(1);
					}

					if (matches.Groups["Nest"].Success)
					{
						childSelector.Immediate = matches.Groups["Nest"].Value == ">";
					}

					if (matches.Groups["Attributes"].Success)
					{
						String attributes = matches.Groups["Attributes"].Value;
						attributes = attributes.Substring(1, attributes.Length - 2);

						// Duplicate keys keep their first value, so "[a=1,a=2]" yields a=1.
						childSelector.Attributes = new ConcurrentDictionary<String, String>(attributes.Split(',')
							.GroupBy(pair => pair.Split('=').First())
							.ToDictionary(g => g.Key, g => g.First().Split('=').Last()));
					}

					// A property named exactly "Comment" is skipped; only object-valued properties
					// reach this point.
					if (property.Name == "Comment")
						continue;

					ConcurrentDictionary<Selector, Style> tree = null;

					// A nested selector is stored beside its parent, in the same dictionary,
					// rather than under it.
					if (willNest && subTree != null)
						tree = subTree;
					else
						tree = GetChildStyles(root);

					tree[childSelector] = ParseJson(property.Value as JObject, level + 1, childSelector.Clone(), tree);
				}

				// Deeper levels add a larger weight: level 0 adds 2, level 1 adds 4, and level 3
				// adds 16.
				root.Score = parentSelector.Score + (2L << level);

				return root;
			}
		}
	}
}
