using System.Net;

namespace App.Platform
{
	public static class HtmlUtility
	{
		/// <summary>
		/// Replaces the HTML character entities of a text (e.g. "&amp;amp;", "&amp;#39;") by the characters they stand for.
		/// </summary>
		public static string ExpandHtmlEntities(string text)
		{
			return WebUtility.HtmlDecode(text);
		}
	}
}
