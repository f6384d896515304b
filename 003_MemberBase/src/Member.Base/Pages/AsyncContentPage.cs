/*
 * Intent-less content page that re-applies its empty intent on every UpdateView.
 */
using App.Platform.Forms.Pages;

namespace Member.Base.Pages
{
    public class AsyncContentPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        public override void UpdateView()
        {
            base.UpdateView();

            SetIntent(Intent);
        }
    }
}
