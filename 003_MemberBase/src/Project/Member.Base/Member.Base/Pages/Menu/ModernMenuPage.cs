/*
 * Menu variant that adds logout and settings buttons and positions everything in a RelativeLayout.
 * It places a status bar strip on top, then the list, then the two buttons side by side along the
 * bottom, with the version label just above the settings button and a separator strip on the right
 * edge. On iOS the status bar strip is 20 high and the separator 5 wide; on other platforms both
 * are 0. Subclasses can change the iOS separator width and the status bar height.
 */
using App.Platform.Forms;
using App.Platform.Ioc;
using Member.Base.Commands;
using Member.Base.Pages.Settings;
using Xamarin.Forms;

namespace Member.Base.Pages.Menu
{
	public class ModernMenuPage : MenuPage
	{
		public Button SettingsButton { get; set; }
		public Button LogoutButton { get; set; }

		protected virtual int statusBarHeight() => Device.RuntimePlatform == Device.iOS ? 20 : 0;

		protected virtual int iOSRightSeparatorWidth { get { return 5; } }
		protected int RightSeparatorWidth => Device.RuntimePlatform == Device.iOS ? iOSRightSeparatorWidth : 0;

		protected override void SetupControls()
		{
			base.SetupControls();
			LogoutButton = new Button
			{
				ClassId = "Logout",
				Text = Localization.MenuPage.LogoutButton,
				Command = new Command(() => (Resolver.Resolve<global::App.Platform.Forms.Application>() as Application).LogOut())
			};
			SettingsButton = new Button
			{
				ClassId = "Settings",
				Text = Localization.MenuPage.SettingsButton,
				Command = new DetailNavigationCommand<SettingsPage>()
			};
		}

		protected override void SetupLayout()
		{
			const double buttonHeight = 50, versionLabelHeight = 30;
			var layout = new RelativeLayout();
			layout.Children.Add(new StackLayout { ClassId = "StatusBarBackground" },
				p => 0, p => 0, p => p.Width - RightSeparatorWidth, p => statusBarHeight());
			layout.Children.Add(List,
				p => 0, p => statusBarHeight(), p => p.Width - RightSeparatorWidth, p => p.Height - buttonHeight);
			// Example: on iOS with width 320 and height 600, each button is 157.5 wide at y 550,
			// with logout at x 0 and settings at x 157.5. The version label sits at y 520.
			layout.Children.Add(LogoutButton,
				p => 0, p => p.Height - buttonHeight, p => 0.5 * (p.Width - RightSeparatorWidth), p => buttonHeight);
			layout.Children.Add(SettingsButton,
				p => 0.5 * (p.Width - RightSeparatorWidth), p => p.Height - buttonHeight, p => 0.5 * (p.Width - RightSeparatorWidth), p => buttonHeight);
			layout.Children.Add(VersionLabel,
				p => 0.5 * (p.Width - RightSeparatorWidth), p => p.Height - buttonHeight - versionLabelHeight, p => 0.5 * (p.Width - RightSeparatorWidth), p => versionLabelHeight);
			layout.Children.Add(new StackLayout { ClassId = "RightSeparator" },
				p => p.Width - RightSeparatorWidth, p => 0, p => RightSeparatorWidth, p => p.Height);
			Content = layout;
		}
	}
}
