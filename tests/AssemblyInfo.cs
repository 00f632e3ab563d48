using Xunit;

// The local product, undo and scene queue tests set the app's static GlobalData.outerWritePath in this process: no two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
