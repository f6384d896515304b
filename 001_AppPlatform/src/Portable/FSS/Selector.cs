/*
 * Describes one CSS-like selector and tests it against Xamarin.Forms elements. A selector can
 * require a type name, a StyleId, a set of class tokens in ClassId, and attribute conditions on
 * platform, idiom, language or display size. Empty parts match anything. Score ranks how specific
 * a selector is, and Equals together with a cached GetHashCode lets selectors serve as dictionary
 * keys, as in Node's candidate maps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App.Platform.Forms.FSS
{
    public class Selector
    {
        public string TagName { get; set; } = "";
        public List<string> Classes { get; set; } = new List<string>();
        public ConcurrentDictionary<string, string> Attributes { get; set; } = new ConcurrentDictionary<string, string>();
        public string Id { get; set; } = "";
        /// <summary>
        /// When true, Node.Derive applies the selector only to direct children of the node holding
        /// it and does not pass it further down.
        /// </summary>
        public bool Immediate { get; set; }

        protected string CropGenericTypenameSuffix(string typeName)
        {
            // Generic type names carry a backtick and an arity, so "ListView`1" is cut to
            // "ListView", which lets a tag name a generic control.
            var index = typeName.IndexOf('`');

            if (index < 0)
            {
                return typeName;
            }

            return typeName.Substring(0, index);
        }

        public long Score
        {
            get
            {
                // An id weighs 64, a tag 1, and each class or attribute 2. For example, a tag, an
                // id and two classes give 1 + 64 + 4 = 69.
                return (string.IsNullOrEmpty(TagName) ? 0 : 1) + 
                    (string.IsNullOrEmpty(Id) ? 0 : 1 << 6) +
                    Classes.Count * 2 +
                    Attributes.Count * 2;
            }
        }

        public bool ElementMatches(Element element)
        {
            // Attribute checks run first, and any failing one rejects the element. An absent key
            // sets no condition.
            if (Attributes.ContainsKey("Platform"))
            {
                string platform = Attributes["Platform"];
                if (Device.RuntimePlatform != platform)
                {
                    return false;
                }
            }

            if (Attributes.ContainsKey("Idiom"))
            {
                string idiom = Attributes["Idiom"];
                if (Device.Idiom.ToString() != idiom)
                {
                    return false;
                }
            }

            if (Attributes.ContainsKey("Locale"))
            {
                string locale = Attributes["Locale"];
                string currentLang = Resolver.Resolve<ILocalization>().CurrentLanguageCode;
                // The locale value is a pipe-separated list, so "en|de" passes when the current
                // language code is either "en" or "de".
                if (locale.Split('|').All(l => l != currentLang))
                {
                    return false;
                }
            }

            // For these keys only their presence counts, not their value. Each passes only on an
            // iOS phone whose main display has exactly the listed dimensions.
            if (Attributes.ContainsKey("iPhone5"))
            {
                if (Device.RuntimePlatform != "iOS" ||
                    Device.Idiom != TargetIdiom.Phone ||
                    DeviceDisplay.MainDisplayInfo.Height != 1136 ||
                    DeviceDisplay.MainDisplayInfo.Width != 640
                    )
                {
                    return false;
                }
            }

            if (Attributes.ContainsKey("iPhoneX"))
            {
                if (Device.RuntimePlatform != "iOS" ||
                    Device.Idiom != TargetIdiom.Phone ||
                    DeviceDisplay.MainDisplayInfo.Height != 2436 ||
                    DeviceDisplay.MainDisplayInfo.Width != 1125
                    )
                {
                    return false;
                }
            }

            // An empty tag or id acts as a wildcard. The id comparison removes spaces from
            // StyleId, so "Filled Toolbar Star Button" matches the id "FilledToolbarStarButton".
            if (string.IsNullOrEmpty(TagName) || CropGenericTypenameSuffix(element.GetType().Name) == TagName)
            {
                if (string.IsNullOrEmpty(Id) || (element.StyleId ?? "").Replace(" ", "") == Id)
                {
                    // Every selector class must appear among the space-separated tokens of
                    // ClassId. A selector with no classes passes, because TrueForAll on an empty
                    // list is true.
                    if (Classes != null &&
                        !Classes.TrueForAll(name => (element.ClassId ?? "").Split(' ').Any(x => x == name)))
                    {
                        return false;
                    }

                    return true;
                }
            }

            return false;
        }

        public Selector Clone()
        {
            // The lists and the dictionary are copied, so changing the clone leaves this selector
            // untouched. The cached hash is not carried over; the clone computes its own.
            return new Selector {
                TagName = TagName,
                Classes = new List<string>(Classes), 
                Id = Id,
                Immediate = Immediate,
                Attributes = new ConcurrentDictionary<string, string>(Attributes)
            };
        }

        protected Nullable<Int32> hashCode;

        public override int GetHashCode()
        {
            // The hash is computed once and then kept. Properties changed afterwards do not alter
            // it, so a selector should be complete before it is used as a key.
            if (hashCode != null)
            {
                return (int)hashCode;
            }

            hashCode = (TagName == null ? 0 : TagName.GetHashCode()) * 3 +
                (string.Join("-", Classes)).GetHashCode() * 5 +
                (Id == null ? 0 : Id.GetHashCode()) * 7 +
                (Immediate ? 11 : 13) +
                (string.Join("@", Attributes.Keys) + string.Join("@", Attributes.Values)).GetHashCode() * 17;

            return (int)hashCode;
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            if(!(obj is Selector))
            {
                return false;
            }

            var other = obj as Selector;
            // Attributes must have the same count and match key by key with equal values. Classes
            // pass when each of this selector's classes appears in the other's list.
            return Id == other.Id &&
                TagName == other.TagName &&
                Attributes.Count == other.Attributes.Count &&
                Immediate == other.Immediate &&
                Attributes.Keys.ToList().TrueForAll(k => other.Attributes.ContainsKey(k) && other.Attributes[k] == Attributes[k]) &&
                Classes.TrueForAll(c => other.Classes.Contains(c));
        }
    }
}
