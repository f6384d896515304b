using System.Collections.Generic;
using App.Platform.Ioc;

namespace App.Platform.Forms
{
    /// <summary>
    /// Keeps the overlays (submenus, popups) shown over the page on screen, in the order they were shown:
    /// the last one is on top until it hides itself.
    /// </summary>
    [Provides(typeof(Overlay.IOverlayManager), Singleton = true)]
    public class OverlayManager : Overlay.IOverlayManager
    {
        private readonly List<Overlay> _shown = new List<Overlay>();

        public IReadOnlyList<Overlay> Shown => _shown;

        public void NoticeOverlay(Overlay overlay)
        {
            _shown.Remove(overlay);
            _shown.Add(overlay);
        }

        public void DiscardOverlay(Overlay overlay)
        {
            _shown.Remove(overlay);
        }
    }
}
