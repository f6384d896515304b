/*
 * Carries border radius, width and colour to the platform effect registered under this routing
 * name.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.Effects
{
	public class BorderEffect : RoutingEffect
	{
		public float BorderRadius { get; set; }
		public float BorderWidth { get; set; }
		public Color BorderColor { get; set; }

		public BorderEffect() : base("AppPlatform.BorderEffect")
		{
		}
	}
}
