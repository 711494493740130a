using Xunit;

// The game's singletons and the engine stand-in's frame loop are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
