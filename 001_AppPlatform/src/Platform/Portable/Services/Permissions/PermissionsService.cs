/*
 * Wraps Xamarin.Essentials permission checks and prompts. The combined call asks only when the
 * current status is not Granted and returns the status after asking. The batch call runs these
 * checks one after another and maps each permission to its result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace App.Platform.Services
{
    [Ioc.Provides(typeof(IPermissionsService))]
    public class PermissionsService : IPermissionsService
    {
        public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
            where T : BasePermission
        {
            PermissionStatus status = await permission.CheckStatusAsync();

            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }

            return status;
        }

        public async Task<Dictionary<BasePermission, PermissionStatus>> CheckAndRequestPermissionsAsync<T>(
            T[] permissions)
            where T : BasePermission
        {
            var dictionary = new Dictionary<BasePermission, PermissionStatus>();

            // Prompts appear one at a time, in array order. An empty array yields an empty
            // dictionary. Passing the same permission instance twice makes Add throw after its
            // second check.
            foreach (T permission in permissions)
            {
                PermissionStatus status = await CheckAndRequestPermissionAsync(permission);
                dictionary.Add(permission, status);
            }

            return dictionary;
        }

        public async Task<PermissionStatus> CheckPermissionAsync<T>(T permission)
            where T : BasePermission
        {
            return await permission.CheckStatusAsync();
        }

        public async Task<PermissionStatus> RequestPermissionAsync<T>(T permission)
            where T : BasePermission
        {
            return await permission.RequestAsync();
        }
    }
}
