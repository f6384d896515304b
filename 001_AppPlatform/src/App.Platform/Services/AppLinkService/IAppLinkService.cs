using System;

namespace App.Platform.Services.AppLinkService
{
	/// <summary>
	/// Opens the page an app link points to.
	/// </summary>
	public interface IAppLinkService
	{
		void OpenLink(Uri link);

		/// <summary>
		/// Opens the link that arrived while no page could show it yet.
		/// </summary>
		void OpenLastLink();
	}
}
