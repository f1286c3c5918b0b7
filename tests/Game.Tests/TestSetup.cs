using Xunit;

// The engine stand-in keeps one frame loop and one scene state per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
