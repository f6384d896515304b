/*
 * An empty Xamarin.Forms page behavior that adds no logic of its own.
 */
using Xamarin.Forms;

namespace Member.Base.Pages.Services {
    internal class PageBehavior : Behavior<Page> {
    }
}
