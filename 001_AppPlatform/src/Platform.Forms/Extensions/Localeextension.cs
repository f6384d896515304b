/*
 * Resolves a XAML value from a comma-separated list of conditions and returns the first non-null
 * result. A condition is "culture;value" or "culture;iOSvalue;otherValue". The chosen text is
 * replaced by an application resource of that name if one exists. It then becomes a float when it
 * round-trips as one.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform.Forms
{
    public class LocaleExtension : IMarkupExtension<object>
    {
        public string Condition { get; set; }

        public String[] Conditions { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Condition must be non-null, and Conditions is overwritten on every call.
            Conditions = Condition.Split(',');

            foreach (var condition in Conditions)
            {
                var result = ParseCondition(condition);

                if (result != null)
                    return result;
            }
            return null;

        }

        private object ParseCondition(string condition)
        {
            if (string.IsNullOrEmpty(condition))
                return null;

            ILocalization localization = Resolver.Resolve<ILocalization>();

            object value = null;
            var parts = condition.Split(';');

            // A condition with no ';' leaves value null, so the loop moves on to the next
            // condition.
            if (parts.Length > 1)
            {
                var culture = parts[0];

                // Matching is a case-insensitive substring test: culture "en-US" matches language
                // code "en". An empty culture matches any language.
                if (!string.IsNullOrEmpty(culture) && !culture.ToLower().Contains(localization.CurrentLanguageCode.ToLower()))
                    return null;

                if (parts.Length == 3)
                    value = Device.RuntimePlatform == Device.iOS ? parts[1] : parts[2];
                else
                {
                    value = parts[1];
                }

                var custom = Application.Instance.GetResource<object>(value.ToString());
                if (custom != null)
                {
                    value = custom;
                }

                float aux;
                float.TryParse(value.ToString(), out aux);

                // The float is kept only if its text equals the original: "12" becomes 12f, while
                // "12.0" stays a string.
                if (value.ToString() == aux.ToString())
                {
                    value = aux;
                }
            }
            return value;

        }
    }
}
