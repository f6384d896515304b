// Stand-in for Xamarin.Essentials: runtime permissions, kept per permission kind; the host grants them.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
	public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

	public static class Permissions
	{
		static readonly ConcurrentDictionary<Type, PermissionStatus> statuses = new ConcurrentDictionary<Type, PermissionStatus>();

		// What the user answers when the app asks; the host may change it.
		public static Func<Type, PermissionStatus> Answer { get; set; } = type => PermissionStatus.Granted;

		public abstract class BasePermission
		{
			public virtual Task<PermissionStatus> CheckStatusAsync() =>
				Task.FromResult(statuses.TryGetValue(GetType(), out var status) ? status : PermissionStatus.Unknown);

			public virtual Task<PermissionStatus> RequestAsync() =>
				Task.FromResult(statuses.AddOrUpdate(GetType(), Answer(GetType()), (t, s) => s == PermissionStatus.Granted ? s : Answer(t)));
		}

		public class CalendarRead : BasePermission { }
		public class CalendarWrite : BasePermission { }
		public class Camera : BasePermission { }
		public class Media : BasePermission { }
		public class Photos : BasePermission { }
		public class Reminders : BasePermission { }
		public class StorageRead : BasePermission { }
		public class StorageWrite : BasePermission { }
	}
}
