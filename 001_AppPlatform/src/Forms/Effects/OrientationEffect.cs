/*
 * A routing effect whose Orientations value defaults to portrait and landscape on phones and to
 * portrait only on other idioms.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.Effects
{
	public class OrientationEffect : RoutingEffect
	{
		public InterfaceOrientations Orientations { get; set; } = Device.Idiom == TargetIdiom.Phone ? InterfaceOrientations.Portrait | InterfaceOrientations.Landscape : InterfaceOrientations.Portrait;

		public OrientationEffect() : base("AppPlatform.OrientationEffect")
		{
		}
	}
}
