using Xunit;

// The stand-in engine keeps one frame loop and one scene per process, as Unity does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
