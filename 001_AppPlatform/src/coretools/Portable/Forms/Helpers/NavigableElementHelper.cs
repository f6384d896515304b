/*
 * Extension methods that edit an element's StyleClass list and look up a Style for a Span. Each
 * editing method builds a new list from the current classes, treating null as empty, and assigns
 * it back, so the property setter runs again instead of the old list being changed in place.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace App.Platform.Forms.Helpers
{
    public static class NavigableElementHelper
    {
        public static T SetStyleClass<T>(this T element, params string[] classNames) where T : NavigableElement
        {
            // Replaces all existing classes and returns the element, so the call can be chained
            // after construction.
            element.StyleClass = classNames;
            return element;
        }

        public static void AddStyleClass(this NavigableElement element, string className)
        {
            // The copy matters because SetStyleClass may have stored a fixed-size array, which
            // cannot be added to.
            var classes = (element.StyleClass ?? Enumerable.Empty<string>()).ToList();
            // The class is appended even if it is already present.
            classes.Add(className);
            element.StyleClass = classes;
        }

        public static void DeleteStyleClass(this NavigableElement element, string className)
        {
            var classes = (element.StyleClass ?? Enumerable.Empty<string>()).ToList();
            classes.RemoveAll(x => x == className);
            element.StyleClass = classes;
        }

        public static void ReplaceStyleClass(this NavigableElement element, string removeClassName, string addClassName)
        {
            var classes = (element.StyleClass ?? Enumerable.Empty<string>()).ToList();
            // Every copy of the old name is removed, and the new name goes to the end.
            classes.RemoveAll(x => x == removeClassName);
            classes.Add(addClassName);
            element.StyleClass = classes;
        }

        public static void ReloadStyleClass(this NavigableElement element)
        {
            // Assigns a copy of the same classes; a null list stays null.
            element.StyleClass = element.StyleClass?.ToList();
        }

        public static void SetStyle(this Span element, string styleNames, ContentPage page = null)
        {
            if (page == null)
            {
                // Without a page argument the top page is used, and nothing happens if that page
                // is not a ContentPage.
                if (Application.Instance.TopPage is ContentPage p)
                {
                    page = p;
                }
                else
                {
                    return;
                }
            }

            page.Resources.TryGetValue(styleNames, out var newResource);

            // Page resources take priority; otherwise the application-wide resource with the same
            // key is used.
            if (newResource is Style style)
            {
                element.Style = style;
            }
            else
            {
                element.Style = Application.Instance.GetResource<Style>(styleNames);
            }
        }
    }
}
