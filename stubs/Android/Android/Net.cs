// Stand-in for Mono.Android's Android.Net: immutable URI references (content://, file://, http:// …).
using System;

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        // The base address with one more encoded path segment.
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment)
        {
            var s = baseUri.ToString();
            int cut = s.IndexOfAny(new[] { '?', '#' });
            string head = cut < 0 ? s : s.Substring(0, cut), tail = cut < 0 ? "" : s.Substring(cut);
            return Parse(head.TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment) + tail);
        }

        public abstract string Scheme { get; }
        public abstract string Authority { get; }
        public abstract string Path { get; }
        public abstract string LastPathSegment { get; }

        public override bool Equals(object obj) => obj is Uri other && other.ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();

        sealed class StringUri : Uri
        {
            readonly string _value;
            public StringUri(string value) { _value = value; }

            public override string Scheme
            {
                get
                {
                    int i = _value.IndexOf(':');
                    if (i <= 0 || !char.IsLetter(_value[0])) return null;
                    for (int k = 0; k < i; k++) if (!char.IsLetterOrDigit(_value[k]) && "+-.".IndexOf(_value[k]) < 0) return null;
                    return _value.Substring(0, i);
                }
            }

            string Rest => Scheme == null ? _value : _value.Substring(Scheme.Length + 1);

            public override string Authority
            {
                get
                {
                    var rest = Rest;
                    if (!rest.StartsWith("//")) return null;
                    rest = rest.Substring(2);
                    int end = rest.IndexOfAny(new[] { '/', '?', '#' });
                    return end < 0 ? rest : rest.Substring(0, end);
                }
            }

            /// <summary>
            /// When no "//" follows the scheme, this gives the decoded text after the colon up to
            /// any query or fragment; Android gives null for such an opaque address.
            /// </summary>
            public override string Path
            {
                get
                {
                    var rest = Rest;
                    if (rest.StartsWith("//")) { rest = rest.Substring(2); int slash = rest.IndexOfAny(new[] { '/', '?', '#' }); rest = slash < 0 ? "" : rest.Substring(slash); }
                    int end = rest.IndexOfAny(new[] { '?', '#' });
                    return System.Uri.UnescapeDataString(end < 0 ? rest : rest.Substring(0, end));
                }
            }

            public override string LastPathSegment
            {
                get
                {
                    var segments = Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
                    return segments.Length == 0 ? null : segments[segments.Length - 1];
                }
            }

            public override string ToString() => _value;
        }
    }
}
