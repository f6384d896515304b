namespace App.Platform
{
	public static class Theming
	{
		/// <summary>
		/// Style classes and ids of the platform's stylesheets.
		/// </summary>
		public static class Resources
		{
			public const string ToolbarLayoutButtonToolbarRectangleButton = "ToolbarLayoutButtonToolbarRectangleButton";

			public const string HeaderLabel = "HeaderLabel";
		}
	}
}
