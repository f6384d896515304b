/*
 * Groups the session endpoints under /api/unified/sessions. Password change, account switch and
 * password restore go out as PUT, sign-in and sign-up as POST, and sign-out as DELETE. Each typed
 * method replaces a null request with an empty one before calling the shared service client, so no
 * call reaches SendAsync with a null request.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;
using Member.Base.Api.Models.Sessions;
using Member.Base.Api.Models.Sessions.SwitchAccount;
using Member.Base.Api.Models.Sessions.Auth;

namespace Member.Base.Api.Controllers
{
	public class SessionsController
		: Controller
	{
		public async Task<Models.Sessions.ChangePassword.Response> ChangePasswordAsync (Models.Sessions.ChangePassword.Request request = null)
		{
			request = request ?? new Models.Sessions.ChangePassword.Request ();

			var path = $"/api/unified/sessions/change_password";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Sessions.ChangePassword.Request, Models.Sessions.ChangePassword.Response> (path, HttpMethod.Put, request);
		}

		public async Task<Models.Sessions.SwitchAccount.Response> SwitchAccountAsync (Models.Sessions.SwitchAccount.Request request = null)
		{
			request = request ?? new Models.Sessions.SwitchAccount.Request ();

			var path = $"/api/unified/sessions/switch_account";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Sessions.SwitchAccount.Request, Models.Sessions.SwitchAccount.Response> (path, HttpMethod.Put, request);
		}

		/// <summary>
		/// Uses the non-generic SendAsync overload with neither a request body nor a typed result,
		/// so callers get no response data back from sign-out.
		/// </summary>
		public async Task DestroyAsync ()
		{
			var path = $"/api/unified/sessions";
			path += ".json";

			await ServiceClient.SendAsync (path, HttpMethod.Delete);
		}

		/// <summary>
		/// The result is typed as the SwitchAccount response, so a sign-in and an account switch
		/// hand callers the same model shape.
		/// </summary>
		public async Task<Models.Sessions.SwitchAccount.Response> AuthAsync (Models.Sessions.Auth.Request request = null)
		{
			request = request ?? new Models.Sessions.Auth.Request ();

			var path = $"/api/unified/sessions/auth";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Sessions.Auth.Request, Models.Sessions.SwitchAccount.Response> (path, HttpMethod.Post, request);
		}

		public async Task<Models.Sessions.SignUp.Response> SignUpAsync (Models.Sessions.SignUp.Request request = null)
		{
			request = request ?? new Models.Sessions.SignUp.Request ();

			var path = $"/api/unified/sessions/sign_up";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Sessions.SignUp.Request, Models.Sessions.SignUp.Response> (path, HttpMethod.Post, request);
		}

		public async Task<Models.Sessions.ForgotPassword.Response> ForgotPasswordAsync (Models.Sessions.ForgotPassword.Request request = null)
		{
			request = request ?? new Models.Sessions.ForgotPassword.Request ();

			// The wire name is restore_password although the method is ForgotPasswordAsync, so
			// look for this endpoint by that path, not by the method name.
			var path = $"/api/unified/sessions/restore_password";
			path += ".json";

			return await ServiceClient.SendAsync<Models.Sessions.ForgotPassword.Request, Models.Sessions.ForgotPassword.Response> (path, HttpMethod.Put, request);
		}
	}
}
