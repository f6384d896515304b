using System;

namespace App.Platform.Forms
{
	/// <summary>
	/// The screen orientations a page, the app or the fullscreen video player allows.
	/// </summary>
	[Flags]
	public enum InterfaceOrientations
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 4,
		LandscapeRight = 8,
		Landscape = LandscapeLeft | LandscapeRight
	}
}
