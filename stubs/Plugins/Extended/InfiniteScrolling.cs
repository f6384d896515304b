// Stand-in for Xamarin.Forms.Extended (InfiniteScrolling): the app imports the namespace but uses none of its types yet,
// so it holds only the collection's name.
namespace Xamarin.Forms.Extended
{
	public static class InfiniteScrolling
	{
	}
}
