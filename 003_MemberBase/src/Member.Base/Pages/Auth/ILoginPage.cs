/*
 * Login screen contract. The success callback receives a SwitchAccount Response and returns a
 * Task, unlike the failure callback.
 */
using System.Threading.Tasks;
using Member.Base.Api.Models.Sessions.SwitchAccount;

namespace Member.Base.Pages.Auth
{
	public interface ILoginPage
	{
		void LockScreen();
		void UnlockScreen();
		void OnLoginFailed();
		Task OnLoginSucceeded(Response response);
		Task CheckForNewVersion();
        void BackdoorLoginAsUser(string email);
	}
}
