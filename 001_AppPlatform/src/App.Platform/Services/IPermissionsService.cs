using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace App.Platform.Services
{
	/// <summary>
	/// Checks the device permissions and asks the user for those not granted yet.
	/// </summary>
	public interface IPermissionsService
	{
		Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
			where T : BasePermission;

		Task<Dictionary<BasePermission, PermissionStatus>> CheckAndRequestPermissionsAsync<T>(params T[] permissions)
			where T : BasePermission;
	}
}
