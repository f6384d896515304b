using Xunit;

// The app keeps its container and Application.Current in statics, as the phone does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
