using Xunit;

// The local product and undo tests set the app's static GlobalData.outerWritePath in this process: no two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
