/*
 * Holds global UI switches and tutorial image sets that default to off or null, plus a string
 * extension that upper-cases text when the capitalized-subtitles switch is on.
 */
namespace Member.Base
{
	public static class UIConfig
	{
		public class TutorialImageSet
		{
			public double Ratio { get; set; }
			public string[] Asset { get; set; }

			public TutorialImageSet()
			{
			}
		}

		/// <summary>
		/// Write-only from outside; it is read only through ToUpperIfConfigured.
		/// </summary>
		public static bool UseCapitalizedSubtitles { private get; set; } = false;

		/// <summary>
		/// With the switch on, "Next class" becomes "NEXT CLASS". With it off, the text is returned
		/// unchanged. Null stays null either way.
		/// </summary>
		public static string ToUpperIfConfigured(this string text)
		{
			if (!UseCapitalizedSubtitles)
				return text;
			return text?.ToUpper();
		}

		public static bool IsProgressiveBottomBar { get; set; } = false;

		public static bool IsRegionedLocationsBottomFilter { get; set; } = false;

		public static bool IsSocialsOnMenuLayout { get; set; } = false;

		public static bool IsGroupShortNameBindingEnabled { get; set; } = false;

		public static TutorialImageSet[] TutorialAssets { get; set; } = null;
	}
}
