using Xunit;

// The rule tests call the app's static data layer (GlobalData), one state for the process: no two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
