// Stand-in for Acr.UserDialogs: the app imports the namespace but calls none of its dialogs, so it holds only their entry point's name.
namespace Acr.UserDialogs
{
	/// <summary>
	/// This stub holds no Instance, unlike Acr.UserDialogs, where UserDialogs.Instance gives the
	/// dialogs.
	/// </summary>
	public static class UserDialogs
	{
	}
}
