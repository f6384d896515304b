using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The app keeps its container and Application.Current in statics, as the phone does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class TestData
	{
		// The app's stored data goes to a folder of this run, not the user's.
		[ModuleInitializer]
		internal static void UseOwnDataFolder() =>
			Environment.SetEnvironmentVariable("APP_DATA_DIR", Path.Combine(Path.GetTempPath(), "member-tests-" + Environment.ProcessId));
	}
}
